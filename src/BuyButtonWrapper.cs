/*
 * Drives one row of the dealer's trading screen for the entry GetList(type)[dataRef]. It shows
 * price, counts, icon and overlays, and moves units between the entry's amount and amountWanted
 * when the arrows are pressed. RefreshUI must run first, because it resolves the child UI
 * references through GetReferences; the other methods reuse that cache. Each step also moves the
 * entry's value into or out of DealerDatabase.balanceTransaction. Tools and furniture rows are
 * detailed: they show a name and description instead of a stock counter and price tag.
 */
using CodeControl;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BuyButtonWrapper : SpawnableObject 
{
    /// <summary>
    /// Set by RefreshUI for tools and furniture; it decides which children GetReferences looks up
    /// and which texts get filled.
    /// </summary>
    public bool detailedWrapper;                // pour outils et meubles
    [HideInInspector]public GameObject dealObject;              // objet à faire spawn
    [HideInInspector]public int amountInStore;                  // montant en stock (pour afficher le compteur et désactiver le bouton en fin de stock)
    [HideInInspector]public int amountWanted;                   // montant que l'on veut acheter (pour le compteur)
    [HideInInspector]public int cigaretteValue;                 // prix à payer ou qui nous sera donné
    [HideInInspector]public int percentageValue;                // % de variation calculé en fonction de la valeur du jour
    [HideInInspector]public int dataRef;                        // index pour linker à la bonne Data
    [HideInInspector]public DealerListSignature type;                   // type de donnée pour savoir quelle liste reprendre

    Ressource ressourceScript;

    [HideInInspector]public Sprite iconToDisplay;

    Image iconImage;
    TextMeshProUGUI textDisplay;
    TextMeshProUGUI textDescriptionDisplay;
    TextMeshProUGUI textNumberStore;
    TextMeshProUGUI textNumberWanted;
    TextMeshProUGUI priceAmount;
    TextMeshProUGUI pricePercentage;
    Image buyArrowImage;
    Image sellArrowImage;
    Animator priceAnim;
    bool refValid = false;
    Image Black;
    Image Soldout;


	/// <summary>
	/// Shortcut to the TabReader singleton, read for price properties and text ids.
	/// </summary>
	TabReader reader { get { return TabReader.Instance; } }


	/// <summary>
	/// Updates only price and counts, using references that are already cached. The stock counter
	/// shows amount plus amountWanted, the same total that AddOne and RemoveOne write.
	/// </summary>
	public void SimpleRefreshUI()


	{
        priceAmount.text = "x" + GetList(type)[dataRef].value.ToString();
        textNumberWanted.text = GetList(type)[dataRef].amountWanted.ToString();

        if (!detailedWrapper)
        {
            textNumberStore.text = (GetList(type)[dataRef].amount + GetList(type)[dataRef].amountWanted).ToString();
        }
        CheckButtonColors();
    }

	public void RefreshUI()


	{       
        // Must come before GetReferences, which picks different children depending on
        // detailedWrapper.
        if (type == DealerListSignature.tools || type == DealerListSignature.furniture)
        {
            detailedWrapper = true;
        }

        if (!refValid)
        {
            GetReferences();
        }

        dealObject = GetList(type)[dataRef].dealObject;
        ressourceScript = GetList(type)[dataRef].dealObject.GetComponent<Ressource>();

        priceAmount.text = "x" + GetList(type)[dataRef].value.ToString();
        textNumberWanted.text = GetList(type)[dataRef].amountWanted.ToString();

        CheckButtonColors();

        if (!detailedWrapper)
        {         
            textNumberStore.text = GetList(type)[dataRef].amount.ToString();
            pricePercentage.text = GetList(type)[dataRef].percentageValue.ToString() + "%";
            

            // Price trend: a value above the TabReader property read with index 1 plays
            // PositiveGo, below it NegativeGo, and equal to it EgalGo. Example: if that property
            // is 10, a value of 12 plays PositiveGo.
            if (GetList(type)[dataRef].value > reader.GetProperty(GetList(type)[dataRef].name, 1)) {
                priceAnim.SetTrigger("PositiveGo");
            }
            else if (GetList(type)[dataRef].value < reader.GetProperty(GetList(type)[dataRef].name, 1)) {
                priceAnim.SetTrigger("NegativeGo");
            }
            else {
                priceAnim.SetTrigger("EgalGo");
            }

		}

        else
        {
            // The name and description ids are strings from TabReader keyed by the object's
            // Ressource type; int.Parse throws if the string is not a whole number.
            textDisplay.text = GameTextManager.Instance.GetObjectName(int.Parse(reader.GetString(ressourceScript.Type, TabReader.Property.textId)));
            textDescriptionDisplay.text = GameTextManager.Instance.GetObjectDescription(int.Parse(reader.GetString(ressourceScript.Type, TabReader.Property.textId)));

        }

        
        iconImage.sprite = GetList(type)[dataRef].iconToDisplay;


    }

    /// <summary>
    /// Moves one unit from store to wanted and takes its value off the balance. At zero stock the
    /// data is left alone, but the texts still refresh. Example: amount 5, wanted 0, value 3
    /// becomes amount 4, wanted 1, balance down by 3, and the counter keeps showing 5.
    /// </summary>
    public void AddOne()
    {
        if (GetList(type)[dataRef].amount > 0)
        {
            GetList(type)[dataRef].amount--;
            GetList(type)[dataRef].amountWanted++;
            DealerDatabase.Instance.balanceTransaction -= GetList(type)[dataRef].value;
        }

       

        if (!detailedWrapper)
        {
            textNumberStore.text = (GetList(type)[dataRef].amount + GetList(type)[dataRef].amountWanted).ToString();
        }
        textNumberWanted.text = GetList(type)[dataRef].amountWanted.ToString();

        CheckButtonColors();
    }

    /// <summary>
    /// Reverse of AddOne: when amountWanted is above zero, one wanted unit returns to store and its
    /// value is added back to the balance.
    /// </summary>
    public void RemoveOne()
    {
        if (GetList(type)[dataRef].amountWanted > 0)
        {
            GetList(type)[dataRef].amountWanted--;
            GetList(type)[dataRef].amount++;
            DealerDatabase.Instance.balanceTransaction += GetList(type)[dataRef].value;
        }

        

        if (!detailedWrapper)
        {
            textNumberStore.text = (GetList(type)[dataRef].amount + GetList(type)[dataRef].amountWanted).ToString();
        }
        textNumberWanted.text = GetList(type)[dataRef].amountWanted.ToString();

        CheckButtonColors();
    }

    /// <summary>
    /// Entries not marked sold get the Black overlay and keep their buy arrow color. Sold entries
    /// with no stock get the UIColor[0] buy arrow and the Soldout overlay. The sell arrow takes
    /// UIColor[0] whenever nothing is wanted.
    /// </summary>
    public void CheckButtonColors()
    {
        if (!GetList(type)[dataRef].isSold)
        {
            Black.gameObject.SetActive(true);
            Soldout.gameObject.SetActive(false);
        }
        else
        {
            if (GetList(type)[dataRef].amount <= 0)
            {
                buyArrowImage.color = GameSystemScript.Instance.UIColor[0];
                Soldout.gameObject.SetActive(true);
                Black.gameObject.SetActive(false);
            }
            else if (GetList(type)[dataRef].amount > 0)
            {
                buyArrowImage.color = Color.white;
                Black.gameObject.SetActive(false);
                Soldout.gameObject.SetActive(false);
            }
        }

        if (GetList(type)[dataRef].amountWanted <= 0)
        {
            sellArrowImage.color = GameSystemScript.Instance.UIColor[0];
        }
        else if (GetList(type)[dataRef].amountWanted > 0)
        {
            sellArrowImage.color = Color.white;
        }
    }

    /// <summary>
    /// Children are found by fixed names, so renaming one makes Find return null and the following
    /// GetComponent call throw. The arrow paths reach the same ColorPiece image that ButtonScript
    /// colors.
    /// </summary>
    void GetReferences()
    {
        priceAmount = transform.Find("CigarettePriceParent").GetComponentInChildren<TextMeshProUGUI>();
        if (detailedWrapper)
        {
            iconImage = transform.Find("IconParent").Find("IconMask").Find("IconSprite").GetComponent<Image>();
        }
        else
        {
            priceAnim = transform.Find("PriceTagParent").GetComponent<Animator>();
            iconImage = transform.Find("IconSprite").GetComponent<Image>();
            
        }
        buyArrowImage = transform.Find("BuyArrow").GetChild(0).Find("ColorPiece").GetComponent<Image>();
        sellArrowImage = transform.Find("SellArrow").GetChild(0).Find("ColorPiece").GetComponent<Image>();

        textNumberWanted = transform.Find("BuyAmount").GetComponentInChildren<TextMeshProUGUI>();

        if (!detailedWrapper)
        {
            textNumberStore = transform.Find("InventoryCounter").GetComponentInChildren<TextMeshProUGUI>();
            pricePercentage = transform.Find("PriceTagParent").GetComponentInChildren<TextMeshProUGUI>();
        }

        else
        {
            textDescriptionDisplay = transform.Find("TextDescription").GetComponent<TextMeshProUGUI>(); 
            textDisplay = transform.Find("Text").GetComponent<TextMeshProUGUI>();
           
        }

        Black = transform.Find("Black").GetComponent<Image>();
        Soldout = transform.Find("Soldout").GetComponent<Image>();

        refValid = true;
    }

	/// <summary>
	/// Plays the price trend against a base equal to the TabReader properties with indices 1 and 3
	/// multiplied, unlike RefreshUI, which uses index 1 alone. Example: 10 and 2 give a base of 20,
	/// and a value of 25 plays PositiveGo. The animator is fetched here if GetReferences has not
	/// run.
	/// </summary>
	internal void AnimItUp()


	{
        if (!detailedWrapper)
        {
            float basePrice = (reader.GetProperty(GetList(type)[dataRef].name, 1) * reader.GetProperty(GetList(type)[dataRef].name, 3) );
            if (GetList(type)[dataRef].value >  basePrice)
            {
                if (priceAnim == null)
                {
                    priceAnim = transform.Find("PriceTagParent").GetComponent<Animator>();
                }
                AnimDelay("PositiveGo");
            }
            else if (GetList(type)[dataRef].value < basePrice)
            {
                if (priceAnim == null)
                {
                    priceAnim = transform.Find("PriceTagParent").GetComponent<Animator>();
                }
                AnimDelay("NegativeGo");
            }
            else
            {
                if (priceAnim == null)
                {
                    priceAnim = transform.Find("PriceTagParent").GetComponent<Animator>();
                }
                AnimDelay("EgalGo");
            }
        }
    }

    private void AnimDelay(string trigger)
    {

        // Each call picks a random playback speed between 0.5 and 1.5 before firing the trigger.
        priceAnim.speed = Random.Range(0.5f, 1.5f);
        priceAnim.SetTrigger(trigger);
    }

    public List<BuyingData> GetList(DealerListSignature t)
    {
        return new List<BuyingData>(0);

    }
}
