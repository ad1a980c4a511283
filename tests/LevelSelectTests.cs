/*
 * Covers the level select, scene 2, whose theme buttons open a loading screen that picks a scene
 * number from the theme's range, and that loading screen's tips, fill bar and Start. The chosen
 * number is read from LoadingScreen.NextLevel before any load happens.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelSelectTests
{
    static LoadingScreen Loading() => Drive.Find<LoadingScreen>("Loading");

    [Fact]
    public void NavigatingAndSelectingAThemeOpensTheLoadingScreenWithALevelOfIt()
    {
        Drive.Load(2);
        Drive.Press("Menu_Ver", -1);
        Drive.Press("Menu_Ver", -1);
        // Two downs highlight Old in yellow; hovering another button clears that highlight.
        Assert.Equal(Color.yellow, Drive.Find<Image>("Old").color);
        Host.Hover("Pool");
        Assert.Equal(Color.white, Drive.Find<Image>("Old").color);
        // The up press and select end on Old, as the range 10 to 12 shows.
        Drive.Press("Menu_Ver", 1);

        Drive.Select();
        Assert.NotNull(GameObject.Find("Loading"));
        Assert.InRange(Loading().NextLevel, 10, 12);
    }

    [Theory]
    [InlineData("Normal", 7, 9)]
    [InlineData("Old", 10, 12)]
    [InlineData("All", 7, 15)]
    public void EachThemeReachesEveryLevelOfItsRangeAndNoOther(string theme, int first, int last)
    {
        Drive.Load(2);
        var levels = new HashSet<int>();
        // With 200 draws a miss is unlikely: a level of three is skipped with chance (2/3)^200,
        // about 6e-36, and each of All's nine with chance (8/9)^200, about 6e-11.
        for (int i = 0; i < 200; i++)
        {
            Host.Click(theme);
            levels.Add(Loading().NextLevel);
        }
        // For All this is 7 through 15, nine levels, covering Normal's and Old's ranges and 13 to
        // 15 as well.
        Assert.Equal(Enumerable.Range(first, last - first + 1), levels.OrderBy(l => l));
    }
}

public class LoadingScreenTests
{
    [Fact]
    public void FourTipsAndAFillingBarThenSelectLoadsTheLevel()
    {
        Drive.Load(2);
        Host.Click("Old");
        // The bar starts empty and Start stays hidden until it is full; a full bar alone does not
        // leave scene 2, only a select does.
        Assert.Equal(0f, Drive.Find<Image>("Fill").fillAmount);
        Engine.Run(1f);
        float early = Drive.Find<Image>("Fill").fillAmount;
        Assert.True(early < 1f);
        Assert.Null(GameObject.Find("Start"));
        Assert.Equal(4, new[] { "Tip 1", "Tip 2", "Tip 3", "Tip 4" }.Select(t => Drive.Find<Image>(t).sprite).Distinct().Count());

        Engine.Run(6f);
        Assert.Equal(1f, Drive.Find<Image>("Fill").fillAmount);
        Assert.NotNull(GameObject.Find("Start"));
        Assert.Equal(2, Engine.CurrentScene);

        Drive.Select();
        Assert.InRange(Engine.CurrentScene, 10, 12);
    }

    [Fact]
    public void TipsAreAlwaysFourDifferentOnes()
    {
        for (int run = 0; run < 30; run++)
        {
            Drive.Load(2);
            Host.Click("Normal");
            Engine.Step(0f);
            Assert.Equal(4, new[] { "Tip 1", "Tip 2", "Tip 3", "Tip 4" }.Select(t => Drive.Find<Image>(t).sprite).Distinct().Count());
        }
    }

    [Fact]
    public void StartButtonLoadsTheLevel()
    {
        Drive.Load(2);
        Host.Click("Normal");
        // After 6.1 s Start is present and can be clicked.
        Engine.Run(6.1f);
        Host.Click("Start");
        Engine.Step(0f);
        Assert.InRange(Engine.CurrentScene, 7, 9);
    }
}
