using System;
using UnityEngine;

public class ObjectDatabase : MonoBehaviour
{
	public void init()
	{
		ObjectDatabase.Instance = this;
	}

	public Sprite findTexture(string name)
	{
		IconAndObject[] array = this.ressourceBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject = array[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Texture;
			}
		}
		array = this.completedBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject2 = array[i];
			if (iconAndObject2.Name == name)
			{
				return iconAndObject2.Texture;
			}
		}
		return null;
	}

	public Sprite findTextureMeuble(string name)
	{
		IconAndObject[] array = this.meubleBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject = array[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Texture;
			}
		}
		array = this.toolBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject2 = array[i];
			if (iconAndObject2.Name == name)
			{
				return iconAndObject2.Texture;
			}
		}
		return null;
	}

	public Sprite findSprite(string name)
	{
		IconAndObject[] array = this.ressourceBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject = array[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Icon;
			}
		}
		array = this.completedBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject2 = array[i];
			if (iconAndObject2.Name == name)
			{
				return iconAndObject2.Icon;
			}
		}
		array = this.toolBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject3 = array[i];
			if (iconAndObject3.Name == name)
			{
				return iconAndObject3.Icon;
			}
		}
		array = this.meubleBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject4 = array[i];
			if (iconAndObject4.Name == name)
			{
				return iconAndObject4.Icon;
			}
		}
		array = this.specialBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject5 = array[i];
			if (iconAndObject5.Name == name)
			{
				return iconAndObject5.Icon;
			}
		}
		return null;
	}

	public GameObject findUnCompletedObject(string name)
	{
		IconAndObject[] craftingBank = this.CraftingBank;
		for (int i = 0; i < craftingBank.Length; i++)
		{
			IconAndObject iconAndObject = craftingBank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Object;
			}
		}
		return null;
	}

	public CraftableObject FindObject(string name)
	{
		foreach(var o in CraftableObjects)
		{
			if (o.Name == name) return o;
		}
		return null;
	}
		

	public GameObject findSelledObject(string name)
	{
		IconAndObject[] array = this.meubleBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject = array[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Object;
			}
		}
		array = this.toolBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject2 = array[i];
			if (iconAndObject2.Name == name)
			{
				return iconAndObject2.Object;
			}
		}
		array = this.ressourceBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject3 = array[i];
			if (iconAndObject3.Name == name)
			{
				return iconAndObject3.Object;
			}
		}
		Debug.LogError(name + " not found");
		return null;
	}

	public GameObject findCompleted(string name)
	{
		IconAndObject[] array = this.completedBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject = array[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Object;
			}
		}
		return null;
	}

	public GameObject findRecipe(string name)
	{
		IconAndObject[] array = this.specialBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject = array[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Object;
			}
		}
		return null;
	}

	public GameObject FindRessource(string name)
	{
		IconAndObject[] array = this.ressourceBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject = array[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Object;
			}
		}
		array = this.CraftingBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject2 = array[i];
			if (iconAndObject2.Name == name)
			{
				return iconAndObject2.Object;
			}
		}
		array = this.completedBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject3 = array[i];
			if (iconAndObject3.Name == name)
			{
				return iconAndObject3.Object;
			}
		}
		array = this.toolBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject4 = array[i];
			if (iconAndObject4.Name == name)
			{
				return iconAndObject4.Object;
			}
		}
		array = this.meubleBank;
		for (int i = 0; i < array.Length; i++)
		{
			IconAndObject iconAndObject5 = array[i];
			if (iconAndObject5.Name == name)
			{
				return iconAndObject5.Object;
			}
		}
		Debug.LogError("can't find " + name + " in Database");
		return null;
	}

	public GameObject[] GetCompletedsObj()
	{
		GameObject[] array = new GameObject[this.completedBank.Length];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = this.completedBank[i].Object;
		}
		return array;
	}

	public static ObjectDatabase Instance;

	public CraftableObject[] CraftableObjects;
	public IconAndObject[] ressourceBank;
	public IconAndObject[] completedBank;
	public IconAndObject[] meubleBank;
	public IconAndObject[] specialBank;
	public IconAndObject[] toolBank;
	public IconAndObject[] CraftingBank;
}
