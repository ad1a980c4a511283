/*
 * Shows or hides burger layers from an array, with the count of shown layers starting at five.
 * Once StartTimer runs, adding and removing layers does nothing.
 */
using UnityEngine;

public class BurgerCustom : MonoBehaviour
{
    [SerializeField] private GameObject[] _layerArr; 
    private bool _isStarting;
    private int _layers = 5;

    public void RemoveLayer()
    {
        if (!_isStarting)
        {
            // The count drops first, so it then indexes the layer that was on top.
            _layers--;
            _layerArr[_layers].SetActive(false);
        }
    }

    public void AddLayer()
    {
        if (!_isStarting)
        {
            // The count is the index of the first hidden slot, so that slot is shown and then
            // counted.
            _layerArr[_layers].SetActive(true);
            _layers++;
        }
    }
    public void StartTimer()
    {
        _isStarting = true;
    }
}
