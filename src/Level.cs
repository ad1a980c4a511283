using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns one distinct shop at each shop spawn and random stands at the stand spawns at level
/// start.
/// </summary>
public class Level : MonoBehaviour {

	public GameObject[] Shops;
	public GameObject[] Stands;
	public GameObject[] ShopSpawns;
	public GameObject[] StandSpawns1;
	public GameObject[] StandSpawns2;
	public GameObject[] StandSpawns3;
	public GameObject[] StraightStandSpawns;

	private List<int> _usedShops;
	private bool _exists;
	private int _nrOfStands1;
	private int _nrOfStands2;
	private int _nrOfStands3;
	public int _maxStands = 5;
	public int _minStands = 2;
	private bool _new = true;

	// Use this for initialization
	void Start () {
		_usedShops = new List<int>();
		
		//Shops
		for (int i = 0; i < ShopSpawns.Length; i++)
		{
			// Every spawn needs a different shop, so ShopSpawns.Length must not exceed
			// Shops.Length or GetRandomArea never finds a free one and loops forever.
			int j = GetRandomArea();

			Instantiate(Shops[j], ShopSpawns[i].transform.position, Quaternion.identity);
			// This value is overwritten on the next pass and never read.
			j = Random.Range(0, Stands.Length);
		}

		//Stands1
		for (int i = 0; i < StandSpawns1.Length; i++)
		{
			// Counts the stands placed, so each group gets at most _maxStands stands.
			if (_nrOfStands1 < _maxStands) //Limits the number of stands to _maxStands
			{
				// Outside the forced minimum, 3 of the 5 values spawn a stand, a 60% chance per
				// spawn.
				int spawnRoll = Random.Range(0, 5);
				// The first _minStands spawns always get a stand, provided the group has that many
				// spawns.
				if (_nrOfStands1 < _minStands)//Makes shure a minimum of _minStands stands are spawned
				{
					spawnRoll = 1;
				}
				int rotationRoll = Random.Range(0, 4);
				int standIndex = Random.Range(0, Stands.Length);

				
				if (spawnRoll == 0 || spawnRoll == 1 || spawnRoll == 2) //Determines if to spawn a stand
				{

					if (rotationRoll == 0) //Spawns it with the right rotation
					{
						Instantiate(Stands[standIndex], StandSpawns1[i].transform.position, Quaternion.Euler(0, 0, 0));
					}
					else if (rotationRoll == 1)
					{
						Instantiate(Stands[standIndex], StandSpawns1[i].transform.position, Quaternion.Euler(0, 90, 0));
					}
					else if (rotationRoll == 2)
					{
						Instantiate(Stands[standIndex], StandSpawns1[i].transform.position, Quaternion.Euler(0, 180, 0));
					}
					else
					{
						Instantiate(Stands[standIndex], StandSpawns1[i].transform.position, Quaternion.Euler(0, 270, 0));
					}

					_nrOfStands1++; //Up the number of stands alive
				}
			}

		}
		//Stands2
		for (int i = 0; i < StandSpawns2.Length; i++)
		{
			if (_nrOfStands2 < _maxStands) //Limits the number of stands to _maxStands
			{
				int spawnRoll = Random.Range(0, 5);
				if (_nrOfStands2 < _minStands) //Makes shure a minimum of _minStands stands are spawned
				{
					spawnRoll = 1;
				}
				int rotationRoll = Random.Range(0, 4);
				int standIndex = Random.Range(0, Stands.Length);

				
				if (spawnRoll == 0 || spawnRoll == 1 || spawnRoll == 2) //Determines if to spawn a stand
				{

					if (rotationRoll == 0) //Spawns it with the right rotation
					{
						Instantiate(Stands[standIndex], StandSpawns2[i].transform.position, Quaternion.Euler(0, 0, 0));
					}
					else if (rotationRoll == 1)
					{
						Instantiate(Stands[standIndex], StandSpawns2[i].transform.position, Quaternion.Euler(0, 90, 0));
					}
					else if (rotationRoll == 2)
					{
						Instantiate(Stands[standIndex], StandSpawns2[i].transform.position, Quaternion.Euler(0, 180, 0));
					}
					else
					{
						Instantiate(Stands[standIndex], StandSpawns2[i].transform.position, Quaternion.Euler(0, 270, 0));
					}

					_nrOfStands2++; //Up the number of stands alive
				}
			}
		}
		//Stands3
		for (int i = 0; i < StandSpawns3.Length; i++)
		{
			if (_nrOfStands3 < _maxStands) //Limits the number of stands to _maxStands
			{
				int spawnRoll = Random.Range(0, 5);
				if (_nrOfStands3 < _minStands) //Makes shure a minimum of _minStands stands are spawned
				{
					spawnRoll = 1;
				}
				int rotationRoll = Random.Range(0, 4);
				int standIndex = Random.Range(0, Stands.Length);


				if (spawnRoll == 0 || spawnRoll == 1 || spawnRoll == 2) //Determines if to spawn a stand
				{

					if (rotationRoll == 0) //Spawns it with the right rotation
					{
						Instantiate(Stands[standIndex], StandSpawns3[i].transform.position, Quaternion.Euler(0, 0, 0));
					}
					else if (rotationRoll == 1)
					{
						Instantiate(Stands[standIndex], StandSpawns3[i].transform.position, Quaternion.Euler(0, 90, 0));
					}
					else if (rotationRoll == 2)
					{
						Instantiate(Stands[standIndex], StandSpawns3[i].transform.position, Quaternion.Euler(0, 180, 0));
					}
					else
					{
						Instantiate(Stands[standIndex], StandSpawns3[i].transform.position, Quaternion.Euler(0, 270, 0));
					}

					_nrOfStands3++; //Up the number of stands alive
				}
			}

		}

		//StraightStands
		for (int i = 0; i < StraightStandSpawns.Length; i++)
		{
			// Range(0, 3) only yields 0 to 2, so every straight spawn always gets a stand.
			int spawnRoll = Random.Range(0, 3);
			int rotationRoll = Random.Range(0, 4);
			int standIndex = Random.Range(0, Stands.Length);

			if (spawnRoll == 0 || spawnRoll == 1 || spawnRoll == 2) //Determines if to spawn a stand
			{

				if (rotationRoll == 0) //Spawns it with the right rotation
				{
					// Straight spawns use 45 degree offsets instead of the right angles used by
					// the other groups.
					Instantiate(Stands[standIndex], StraightStandSpawns[i].transform.position, Quaternion.Euler(0, 45, 0));
				}
				else if (rotationRoll == 1)
				{
					Instantiate(Stands[standIndex], StraightStandSpawns[i].transform.position, Quaternion.Euler(0, 135, 0));
				}
				else if (rotationRoll == 2)
				{
					Instantiate(Stands[standIndex], StraightStandSpawns[i].transform.position, Quaternion.Euler(0, 225, 0));
				}
				else
				{
					Instantiate(Stands[standIndex], StraightStandSpawns[i].transform.position, Quaternion.Euler(0, 315, 0));
				}


			}
		}
	}

	/// <summary>
	/// Picks a shop index not yet in _usedShops and records it, retrying until one is free.
	/// </summary>
	private int GetRandomArea()
	{
		int j = 0;

		while (_new) //The new shop currently chosen isn't allowed to already exist
		{
			j = Random.Range(0, Shops.Length);

			for (int k = 0; k < _usedShops.Count; k++) //Checks if shop already exist
			{
				if (j == _usedShops[k])
				{
					_exists = true;
				}
			}

			if (_exists)
			{
				_new = true;
				_exists = false;
			}
			else
			{
				_new = false;
			}

		}
		// Flags are reset so the next call starts searching again.
		_exists = false;
		_new = true;
		_usedShops.Add(j);
		return j;
	}

}
