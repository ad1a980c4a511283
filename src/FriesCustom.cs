/*
 * Shows or hides fries layers from an array, with the count starting at three. RemoveLayer hides
 * the top shown layer, and AddLayer shows the next hidden one.
 */
using UnityEngine;


public class FriesCustom : MonoBehaviour {


	[SerializeField] private GameObject[] _layerArr;

	private int _layers = 3;


	public void RemoveLayer()
    {
        _layers--;
        _layerArr[_layers].SetActive(false);
    }

    public void AddLayer()
    {
        _layerArr[_layers].SetActive(true);
        _layers++;
    }


	void Start () 
	{
		
	}
	

	void Update () 
	{
		
	}

}
