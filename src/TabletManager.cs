/*
 * Controls the dealer tablet: opening and closing a deal, and switching between its menu windows
 * with Animator triggers. GetReferences must run first; it finds each window by child name, wraps
 * it in a DealerMenu and sets the static Instance. DealOpen shows the root, general and help
 * windows. Each Deal*Window method animates the visible windows out through MenuUnactive, animates
 * its own window in and recolours the UITextureAnimator. DealClosed animates everything out and
 * settles the trade through the trade script and DealerDatabase.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Pairs a window object with its Animator, read once in the constructor, and forwards activity
/// queries and SetActive to the object.
/// </summary>
public class DealerMenu
{
    public DealerMenu(GameObject o)
    {
        this.obj = o;
        this.anim = o.GetComponent<Animator>();
    }
    public bool activeSelf { get { return obj.activeSelf; } }
    public bool activeInHierarchy { get { return obj.activeInHierarchy; } }
    public void SetActive(bool state) { this.obj.SetActive(state); }

    public GameObject obj;
    public Animator anim;
}

public class TabletManager : MonoBehaviour {
	[HideInInspector]
	public GameObject BlackFilter;
    [HideInInspector]
    public GameObject sellingBox;

    [HideInInspector]
    public Animator boxAnim;
    [HideInInspector]
    public Animator bulleAnim;

    [HideInInspector]
    public GameObject laBulle;

	[HideInInspector]
	public bool doingTheBoxAnim;

    [HideInInspector]
    public DealerJobScript jobScript;

    [HideInInspector]
    public DealerTradeScript tradeScript;
	[HideInInspector]
	public UITextureAnimator texture;

	[HideInInspector]
	public DealerMenu menuPrincipal;
    [HideInInspector]
    public DealerMenu menuSpecial;
    [HideInInspector]
    public DealerMenu menuRessources;
    [HideInInspector]
    public DealerMenu menuGeneral;
    [HideInInspector]
    public DealerMenu menuHelp;
    [HideInInspector]
    public DealerMenu menuFurniture;
    [HideInInspector]
    public DealerMenu menuTools;
    [HideInInspector]
    public DealerMenu menuJobs;
    [HideInInspector]
    public DealerMenu menuRep;

	public static TabletManager Instance;
	public TextMeshProUGUI materialsLabel;
	public TextMeshProUGUI toolsLabel;
	public TextMeshProUGUI furnitureLabel;
	public TextMeshProUGUI jobsLabel;
    public GenericTooltip mainHelpHint;

    public void GetReferences () {
		Instance = this;
        this.laBulle = this.transform.Find("LaBulle").gameObject;
        
        this.menuSpecial = new DealerMenu(this.transform.Find("MenuSpecial").gameObject);
        this.menuGeneral = new DealerMenu(this.transform.Find("GeneralUI").gameObject);
        this.menuHelp = new DealerMenu(this.transform.Find("HelpUI").gameObject);
        this.menuPrincipal = new DealerMenu(this.transform.Find("RootUI").gameObject);
        this.menuRessources = new DealerMenu(this.transform.Find("RessourcesUI").gameObject);
        this.menuTools = new DealerMenu(this.transform.Find("ToolsUI").gameObject);
        this.menuFurniture = new DealerMenu(this.transform.Find("FurnitureUI").gameObject);
        this.menuJobs = new DealerMenu(this.transform.Find("JobsUI").gameObject);
        this.menuRep = new DealerMenu(this.transform.Find("RepUI").gameObject);

        // The selling box lives under the grandparent's PivotBox rather than under the tablet, and
        // it starts hidden until DealOpen.
        Transform pivotbox = this.transform.parent.parent.Find("PivotBox"); 
		this.sellingBox = pivotbox.Find("SellingBox").gameObject;

		this.BlackFilter = this.transform.Find("BlackFilter").gameObject;
		this.boxAnim = this.sellingBox.GetComponent<Animator>();
        this.bulleAnim = this.GetComponent<Animator>();
        this.texture = this.GetComponentInChildren<UITextureAnimator>();
        this.sellingBox.SetActive(false);
	}

    public void Initialize()
    {
    }

	/// <summary>
	/// Reads fixed menu entries from GameTextManager, so it must run after that singleton exists.
	/// </summary>
	public void SetTabletButtonsLabels () {
		this.materialsLabel.text = GameTextManager.Instance.GetTabletMenuEntry (6);
		this.toolsLabel.text = GameTextManager.Instance.GetTabletMenuEntry (7);
		this.furnitureLabel.text = GameTextManager.Instance.GetTabletMenuEntry (8);
		this.jobsLabel.text = GameTextManager.Instance.GetTabletMenuEntry (9);
	}

    /// <summary>
    /// Checks in a fixed order and returns the first active window, so with both Resources and Root
    /// active it reports Materials; Help, General, Special and Rep are never reported.
    /// </summary>
    public CurrentMenu GetCurrentActiveMenu()
    {
        if (this.menuRessources.activeSelf)
            return CurrentMenu.Materials;
        if (this.menuTools.activeSelf)
            return CurrentMenu.Tools;
        if (this.menuFurniture.activeSelf)
            return CurrentMenu.Furniture;
        if (this.menuJobs.activeSelf)
            return CurrentMenu.Jobs;
        if (this.menuPrincipal.activeSelf)
            return CurrentMenu.Root;
        return CurrentMenu.None;
    }

    /// <summary>
    /// Turns every window on at once except Special, with no animation.
    /// </summary>
    public void MenuActive () {
		this.menuPrincipal.SetActive(true);
		this.menuRessources.SetActive(true);
		this.menuTools.SetActive(true);
		this.menuFurniture.SetActive(true);
        this.menuGeneral.SetActive(true);
        this.menuHelp.SetActive(true);
        this.menuJobs.SetActive(true);
        this.menuRep.SetActive(true);
        this.BlackFilter.SetActive(true);
    }

	public void MenuUnactive (bool animCanvas = false, bool skipGeneral = false, bool skipFilter = false)
	{
		// Without animation, every window except Help is switched off immediately and both skip
		// flags are ignored.
		if (!animCanvas)
		{
			this.menuSpecial.SetActive(false);
			this.menuPrincipal.SetActive(false);
			this.menuRessources.SetActive(false);
			this.menuTools.SetActive(false);
			this.menuFurniture.SetActive(false);
            this.menuGeneral.SetActive(false);
            this.menuJobs.SetActive(false);
            this.menuRep.SetActive(false);
            this.BlackFilter.SetActive(false);
		}
		else
		{
			// Animated mode only fires canvasOut on windows that are still active and does not
			// deactivate them here. General is spared when skipGeneral is set, and the filter is
			// turned off only when skipFilter is set.
			if (this.menuSpecial.activeSelf)
				this.menuSpecial.anim.SetTrigger("canvasOut");
			if (this.menuPrincipal.activeSelf)
                this.menuPrincipal.anim.SetTrigger("canvasOut");
			if (this.menuRessources.activeSelf)
                this.menuRessources.anim.SetTrigger("canvasOut");
			if (this.menuTools.activeSelf)
                this.menuTools.anim.SetTrigger("canvasOut");
			if (this.menuFurniture.activeSelf)
                this.menuFurniture.anim.SetTrigger("canvasOut");
			if (this.menuGeneral.activeSelf && !skipGeneral)
                this.menuGeneral.anim.SetTrigger("canvasOut");
            if (this.menuJobs.activeSelf)
                this.menuJobs.anim.SetTrigger("canvasOut");
            if (this.menuRep.activeSelf)
                this.menuRep.anim.SetTrigger("canvasOut");
            if (skipFilter)
            {
                this.BlackFilter.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Marks the trade script as dealing before anything is shown, then plays the bubble, box and
    /// window entry animations and calls the dealer NPC's OpeningDeal.
    /// </summary>
    public void DealOpen() {
        this.tradeScript.isDealing = true;

        this.laBulle.SetActive(true);
        this.bulleAnim.SetTrigger("bulleIn");

        this.sellingBox.SetActive(true);
        this.boxAnim.SetTrigger("StartAnim");
        
        this.menuPrincipal.SetActive(true);
        this.menuHelp.SetActive(true);
        this.menuPrincipal.anim.SetTrigger("canvasIn");
        this.texture.SetColor(ColorFor.RootWindow);

        this.menuGeneral.SetActive(true);
        this.menuGeneral.anim.SetTrigger("canvasIn");

        this.BlackFilter.SetActive(true);

        this.mainHelpHint.RefreshHint();

        this.tradeScript.dealerNPC.OpeningDeal();
	}

	public void DealClosed () {
        // Raised only while this method runs, since it is cleared at the end of the same call.
        this.doingTheBoxAnim = true;

        this.bulleAnim.SetTrigger("bulleOut");

        this.MenuUnactive(true, false, true);
		this.boxAnim.SetTrigger("EndAnim");

        this.tradeScript.dealerNPC.talking = false;
        CrowdManager.Instance.traderPassed = true;
		CrowdManager.Instance.OnTraderPassed.Invoke();
		// A balance of zero or more settles the purchase; a negative balance with something traded
		// cancels it; a negative balance with nothing traded does neither. DealEndCalculations
		// runs after either call.
		if (DealerDatabase.Instance.balanceTransaction >= 0) {
			this.tradeScript.BoughtStuff (true, 0);
		} else if (DealerDatabase.Instance.valueTraded > 0 && DealerDatabase.Instance.balanceTransaction < 0) {
			this.tradeScript.CancelBuy (true);
		}
		this.tradeScript.isDealing = false;

        DealerDatabase.Instance.DealEndCalculations();
        this.doingTheBoxAnim = false;
	}

	public void DealRessourcesWindow () {
        // skipGeneral keeps the General window on screen while the other visible windows slide
        // out.
        this.MenuUnactive(true, true);
        this.menuRessources.SetActive(true);
        this.menuRessources.anim.SetTrigger("canvasIn");
        this.texture.SetColor(ColorFor.RessourcesWindow);

        this.BlackFilter.SetActive(true);
    }

    public void DealToolsWindow()
    {
        this.MenuUnactive(true, true);
        this.menuTools.SetActive(true);
        this.menuTools.anim.SetTrigger("canvasIn");
        this.texture.SetColor(ColorFor.ToolsWindow);

        this.BlackFilter.SetActive(true);
    }

    public void DealFurnitureWindow()
    {
        this.MenuUnactive(true, true);
        this.menuFurniture.SetActive(true);
        this.menuFurniture.anim.SetTrigger("canvasIn");
        this.texture.SetColor(ColorFor.FurnitureWindow);

        this.BlackFilter.SetActive(true);
    }

    public void DealRootWindow(bool firstload = false)
    {
        // Captured before the other windows are animated out, to know whether the jobs screen sent
        // General out.
        bool fromJobs = false;
        if (this.menuJobs.activeSelf)
            fromJobs = true;
        this.MenuUnactive(true, true);
        this.menuPrincipal.SetActive(true);
        this.menuPrincipal.anim.SetTrigger("canvasIn");
        this.texture.SetColor(ColorFor.RootWindow);

        this.menuGeneral.SetActive(true);
        // General only needs canvasIn again when it is first shown or after DealJobWindow's
        // MenuUnactive(true, false) sent it out; in that case the colour is overridden with
        // SpecialWindow.
        if (firstload || fromJobs)
        {
            this.menuGeneral.anim.SetTrigger("canvasIn");
            this.texture.SetColor(ColorFor.SpecialWindow);
        }

        this.BlackFilter.SetActive(true);
    }

    public void DealSpecialWindow()
	{
        // Same as the root window on first load, so General animates in too.
        this.DealRootWindow(true);
    }

    public void DealJobWindow(int fromNewTier = 0)
    {
        // With 1, the call comes from the new-tier popup: no windows are animated out, General is
        // hidden at once and the popup is closed, with no colour change or refresh.
        if (fromNewTier == 1)
        {
            // activeInHierarchy guards against restarting canvasIn on a window that is already
            // showing.
            if (!this.menuJobs.activeInHierarchy)
            {
                this.menuJobs.SetActive(true);
                this.menuJobs.anim.SetTrigger("canvasIn");
            }
            if (!this.menuRep.activeInHierarchy)
            {
                this.menuRep.SetActive(true);
                this.menuRep.anim.SetTrigger("canvasIn");
            }

            this.menuGeneral.SetActive(false);
            this.jobScript.CloseNewTierWindow();
            this.BlackFilter.SetActive(true);
        }
        else
        {
            texture.SetColor(ColorFor.JobsWindow);
            // Unlike the other windows, General is animated out here too.
            this.MenuUnactive(true, false);
            this.BlackFilter.SetActive(true);
            if (!this.menuJobs.activeInHierarchy)
            {
                this.menuJobs.SetActive(true);
                this.menuJobs.anim.SetTrigger("canvasIn");
            }
            if (!this.menuRep.activeInHierarchy)
            {
                this.menuRep.SetActive(true);
                this.menuRep.anim.SetTrigger("canvasIn");
            }
            // Objectives, rep bar and stats are refreshed every time the jobs screen is opened
            // this way.
            this.jobScript.RefreshObjectives();
            this.jobScript.RefreshRepBar();
            this.jobScript.RefreshStatText();
        }
	}
}
