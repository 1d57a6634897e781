/*
 * A scene component that holds named asset tables, each entry with an icon, a texture and a
 * prefab, and answers lookups by name with linear scans. init must run before anything reads
 * Instance. Each lookup searches a fixed sequence of banks and returns the first exact name match,
 * so when a name appears in several banks the earlier bank wins. A miss returns null, and only
 * findSelledObject and FindRessource also log an error.
 */
using System;
using UnityEngine;

public class ObjectDatabase : MonoBehaviour
{
	/// <summary>
	/// Registers this component as the global Instance; a later call on another database replaces
	/// it.
	/// </summary>
	public void init()
	{
		ObjectDatabase.Instance = this;
	}

	/// <summary>
	/// Searches the resource bank and then the completed bank, and returns the entry's Texture
	/// rather than its Icon.
	/// </summary>
	public Sprite findTexture(string name)
	{
		IconAndObject[] bank = this.ressourceBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Texture;
			}
		}
		bank = this.completedBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Texture;
			}
		}
		return null;
	}

	/// <summary>
	/// Works like findTexture but searches the meuble bank and then the tool bank.
	/// </summary>
	public Sprite findTextureMeuble(string name)
	{
		IconAndObject[] bank = this.meubleBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Texture;
			}
		}
		bank = this.toolBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Texture;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the Icon of the first match across five banks in the order resource, completed,
	/// tool, meuble, special; CraftingBank is not searched.
	/// </summary>
	public Sprite findSprite(string name)
	{
		IconAndObject[] bank = this.ressourceBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Icon;
			}
		}
		bank = this.completedBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Icon;
			}
		}
		bank = this.toolBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Icon;
			}
		}
		bank = this.meubleBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Icon;
			}
		}
		bank = this.specialBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Icon;
			}
		}
		return null;
	}

	/// <summary>
	/// Searches only CraftingBank and returns the entry's prefab object.
	/// </summary>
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

	/// <summary>
	/// Returns the first CraftableObject whose Name matches, or null; it reads CraftableObjects,
	/// not the IconAndObject banks.
	/// </summary>
	public CraftableObject FindObject(string name)
	{
		foreach(var o in CraftableObjects)
		{
			if (o.Name == name) return o;
		}
		return null;
	}
		

	/// <summary>
	/// The order here is meuble, tool, resource, which differs from findSprite, so a name present
	/// in both the tool and resource banks resolves to the tool entry.
	/// </summary>
	public GameObject findSelledObject(string name)
	{
		IconAndObject[] bank = this.meubleBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Object;
			}
		}
		bank = this.toolBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Object;
			}
		}
		bank = this.ressourceBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Object;
			}
		}
		Debug.LogError(name + " not found");
		return null;
	}

	/// <summary>
	/// Returns the prefab from completedBank only.
	/// </summary>
	public GameObject findCompleted(string name)
	{
		IconAndObject[] bank = this.completedBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Object;
			}
		}
		return null;
	}

	/// <summary>
	/// Takes the prefab from specialBank, the bank that findSprite checks last for icons.
	/// </summary>
	public GameObject findRecipe(string name)
	{
		IconAndObject[] bank = this.specialBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Object;
			}
		}
		return null;
	}

	/// <summary>
	/// The widest prefab lookup, covering resource, crafting, completed, tool and then meuble;
	/// specialBank is left out.
	/// </summary>
	public GameObject FindRessource(string name)
	{
		IconAndObject[] bank = this.ressourceBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Object;
			}
		}
		bank = this.CraftingBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Object;
			}
		}
		bank = this.completedBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Object;
			}
		}
		bank = this.toolBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Object;
			}
		}
		bank = this.meubleBank;
		for (int i = 0; i < bank.Length; i++)
		{
			IconAndObject iconAndObject = bank[i];
			if (iconAndObject.Name == name)
			{
				return iconAndObject.Object;
			}
		}
		Debug.LogError("can't find " + name + " in Database");
		return null;
	}

	/// <summary>
	/// Returns a new array with the same length and order as completedBank.
	/// </summary>
	public GameObject[] GetCompletedsObj()
	{
		GameObject[] objects = new GameObject[this.completedBank.Length];
		for (int i = 0; i < objects.Length; i++)
		{
			objects[i] = this.completedBank[i].Object;
		}
		return objects;
	}

	/// <summary>
	/// Set only by init and null until init runs.
	/// </summary>
	public static ObjectDatabase Instance;

	public CraftableObject[] CraftableObjects;
	public IconAndObject[] ressourceBank;
	public IconAndObject[] completedBank;
	public IconAndObject[] meubleBank;
	public IconAndObject[] specialBank;
	public IconAndObject[] toolBank;
	public IconAndObject[] CraftingBank;
}
