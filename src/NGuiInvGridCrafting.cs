using UnityEngine;

//Manages the crafting grid
public class NGuiInvGridCrafting : NGuiInvGrid, INGuiButtonOnClick, IInvGridChangedListener
{
    public static NGuiInvGridCrafting Instance;
    //Time label, count label, preview sprite
    public Transform CraftedGrid; //NGui inventory grid for crafted items
    public Transform RecipeList; //NGui list of craftable recipes
    public Transform btnCraft; //Button to initiate whatever the current recipe is
    public Transform sprPreview;
    public Transform sprPreviewFilled;
    public Transform sprPreviewPercentage;
    public Transform lblTimeValue;
    public Transform lblCountValue;
    public Transform lblOutput;
    private UISprite sprIcon;
    private UISprite sprIconFilled;
    private UISprite sprPercentage;
    private UILabel lblTime;
    private UILabel lblCount;
    private UILabel lblOutputString;

    // The grid layout for the crafted item.
    public NGuiInvGridCrafted uiInvGridCraftedItem;
    private NGuiListCraftableItems uiListCraftableItems;
    //Last recipe that was started, or the active recipe that is crafting
    private Recipe activeRecipe;
    private Recipe previewRecipe = null;
    private GameManager GM;
    //Whether or not the crafting is in progress.
    private bool isCrafting = false;
    // Tick that the crafting started on, used to determine how much progress has been made.
    private ulong craftingStartTick;
    //The amount of time left until crafting the next item in the recipe.
    private float craftingTimeRemaining;
    public NGuiInvGrid uiBag;
    public NGuiInvGrid uiQuickAccess;

    /**
	 * Initializes the crafting grid.
	 */
    public void Initialize()
    {
        Instance = this;
        GM = (GameManager)FindObjectOfType(typeof(GameManager));
        if (CraftedGrid)
        {
            uiInvGridCraftedItem = CraftedGrid.GetComponent<NGuiInvGridCrafted>();
            uiInvGridCraftedItem.AddChangeListener(this);
        }
        if (RecipeList)
        {
            uiListCraftableItems = RecipeList.GetComponent<NGuiListCraftableItems>();
        }
        if (btnCraft)
        {
            btnCraft.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
        }
        if (sprPreview)
        {
            sprIcon = sprPreview.GetComponent<UISprite>();
        }
        if (sprPreviewFilled)
        {
            sprIconFilled = sprPreviewFilled.GetComponent<UISprite>();
        }
        if (sprPreviewPercentage)
        {
            sprPercentage = sprPreviewPercentage.GetComponent<UISprite>();
        }
        if (lblCountValue)
        {
            lblCount = lblCountValue.GetComponent<UILabel>();
        }
        if (lblTimeValue)
        {
            lblTime = lblTimeValue.GetComponent<UILabel>();
        }
        if (lblOutput)
        {
            lblOutputString = lblOutput.GetComponent<UILabel>();
        }

        if (uiListCraftableItems.InvGridBag != null)
        {
            uiBag = uiListCraftableItems.InvGridBag.GetComponent<NGuiInvGrid>();
        }
        if (uiListCraftableItems.InvGridQuickAccess != null)
        {
            uiQuickAccess = uiListCraftableItems.InvGridQuickAccess.GetComponent<NGuiInvGrid>();
        }
        craftingTimeRemaining = -1f;
        craftingStartTick = 0;
    }
    protected void OnEnable()
    {
        if (activeRecipe == null)
        {
            sprIcon.gameObject.SetActive(false);
            sprIconFilled.gameObject.SetActive(false);
            craftingTimeRemaining = -1f;
        }
        HightlightExpectedIngredients(false);
    }
    protected override void createSlots()
    {
        base.createSlots();
        HightlightExpectedIngredients(false);
    }
    /**
	 * Removes an item from the grid and stops crafting if the recipe can no longer be crafted.
	 */
    public override void OnItemRemoved(int _idx)
    {
        base.OnItemRemoved(_idx);
        if (uiInvGridCraftedItem.IsItemPlacedByUser())
        {
            ClearItemStack();
        }
        CraftingGrid crafter = new CraftingGrid(items, col, row);
        if (activeRecipe == null || !crafter.CanCraft(activeRecipe))
        {
            isCrafting = false;
            sprPercentage.fillAmount = 0;
            sprIconFilled.fillAmount = 0;
            activeRecipe = null;
            sprIcon.gameObject.SetActive(false);
            sprIconFilled.gameObject.SetActive(false);
        }
        UpdateCraftedItem();
    }
    /**
    * Adds an item to the grid.
	 */
    public override void OnItemAdded(int _idx, InventoryField _itemStack)
    {
        base.OnItemAdded(_idx, _itemStack);
        UpdateCraftedItem();
    }
    /**
     * Gets the recipe that can be crafted with the current item setup, if any.
     */
    public Recipe GetCraftableRecipe()
    {
        return activeRecipe;
    }
    /**
     * Determines whether the crafting grid contains the same item type as the crafted item stack.
	 */
    private bool ContainsItem()
    {
        foreach (InventoryField invItem in items)
        {
            if (invItem.itemValue.type.Equals(uiInvGridCraftedItem.GetItemStack()[0].itemValue.type))
            {
                return true;
            }
        }
        return false;
    }

    /**
     * Finds the first matching input item.
     */
    protected ItemValue matchingInputItem()
    {
        foreach (InventoryField invItem in items)
        {
            if (!invItem.itemValue.Equals(ItemValue.None))
            {
                return invItem.itemValue;
            }
        }
        return ItemValue.None;
    }

    protected float GetModifiedRecipeTime()
    {
        float time = 0f;
        if (activeRecipe != null)
        {
            time = activeRecipe.craftingTime;

            // The CraftTimer game setting changes recipe time: 0 makes crafting instant, 2 halves
            // it, and any other value leaves the time as it is.
            if (GameStats.GetInt(EnumGameStats.CraftTimer) == 0)
            {
                time = 0f;
            }
            else if (GameStats.GetInt(EnumGameStats.CraftTimer) == 2)
            {
                time /= 2;
            }
        }
        return time;
    }

    /**
     * Determines a recipe based on the built in prop settings for 'RepairAmount' and 'RepairTime'
     */
    private bool GetRepairRecipe()
    {
        ItemValue repairValue = ItemValue.None;
        int partCount = 0;
        ItemValue itemToRepair = ItemValue.None;
        foreach (InventoryField invItem in items)
        {
            if (!invItem.IsEmpty())
            {
                if (ItemBase.list[invItem.itemValue.type].RepairAmount > 0)
                {
                    repairValue = invItem.itemValue;
                    partCount += invItem.count;
                }
                else
                {
                    // An item counts as repairable only when it has a non-empty RepairTools list;
                    // if several are present, the last one in the grid is used.
                    if (ItemBase.list[invItem.itemValue.type].RepairTools != null && ItemBase.list[invItem.itemValue.type].RepairTools.Length > 0)
                    {
                        itemToRepair = invItem.itemValue;
                    }
                }
            }
        }
        if (itemToRepair.Equals(ItemValue.None))
        {
            return false;
        }
        else
        {
            bool matchesRepairItem = false;
            for (int i = 0; i < ItemBase.list[itemToRepair.type].RepairTools.Length; i++)
            {
                // The part's item name must be listed in the repairable item's RepairTools; if no
                // part is present, repairValue is None and its ItemBase entry is used here.
                if (ItemBase.list[itemToRepair.type].RepairTools[i].Equals(ItemBase.list[repairValue.type].name))
                {
                    matchesRepairItem = true;
                    break;
                }
            }

            if (!matchesRepairItem)
            {
                return false;
            }
        }
        bool consumedItemToRepair = false;
        bool consumedRepairValue = false;
        if (!itemToRepair.Equals(ItemValue.None) && !repairValue.Equals(ItemValue.None))
        {
            int itemToRepairUsetimes = itemToRepair.usetimes;
            int maxRepairAmount = partCount;

            int repairInsertAmount = ItemBase.list[repairValue.type].RepairAmount;

            // An item with no use taken off it needs no repair, so no repair recipe is made.
            if (itemToRepair.usetimes == 0)
            {
                return false;
            }

            int totalCraftableAmount = ItemBase.list[repairValue.type].RepairAmount * maxRepairAmount;

            // Use is taken off in steps of RepairAmount times part count and floored at zero: 3
            // parts of 50 on a tool with 120 use gives 0 rather than -30.
            if (totalCraftableAmount > itemToRepairUsetimes)
            {
                itemToRepair.usetimes = 0;
            }
            else
            {
                itemToRepair.usetimes = itemToRepair.usetimes - (ItemBase.list[repairValue.type].RepairAmount * maxRepairAmount);
            }

            // When the parts could repair more than the item's use taken off, the part count is
            // cut down to what is needed: 120 use with 50 per part gives 3 parts, rounded up.
            if (totalCraftableAmount > itemToRepairUsetimes)
            {
                if (repairInsertAmount > 0)
                {
                    maxRepairAmount = (itemToRepairUsetimes + repairInsertAmount - 1) / repairInsertAmount;
                }
                else
                {
                    maxRepairAmount = 0;
                }

                if (partCount < maxRepairAmount)
                {
                    maxRepairAmount = partCount;
                }

            }

            activeRecipe = new Recipe();
            activeRecipe.scrapable = false;
            activeRecipe.count = 1;
            activeRecipe.wildcardForgeCategory = false;
            for (int i = 0; i < items.Length; i++)
            {
                if (((items[i].itemValue.type == itemToRepair.type && !consumedItemToRepair) || (items[i].itemValue.type == repairValue.type && !consumedRepairValue)))
                {
                    // The index is moved so that the grid's centre is (0, 0); the -2 offset
                    // assumes a grid of 5 by 5.
                    Vector2i ingredientIndex = new Vector2i((i % col) - 2, (i / row) - 2);
                    if (items[i].itemValue.type == itemToRepair.type)
                    {
                        // Only the first stack of each kind becomes an ingredient; the repairable
                        // item is used with its whole count and the part with only
                        // maxRepairAmount.
                        activeRecipe.AddIngredient(ingredientIndex, items[i].itemValue, items[i].count);
                    }
                    else
                    {
                        activeRecipe.AddIngredient(ingredientIndex, items[i].itemValue, maxRepairAmount);
                    }

                    if (items[i].itemValue.type == itemToRepair.type)
                    {
                        consumedItemToRepair = true;
                    }
                    else
                    {
                        consumedRepairValue = true;
                    }
                }
            }
            // Repair time grows with the number of parts used: 2 parts with a RepairTime of 5 give
            // 10 seconds.
            activeRecipe.craftingTime = maxRepairAmount * ItemBase.list[repairValue.type].RepairTime;
            activeRecipe.craftingArea = "";
            activeRecipe.craftingTool = ItemValue.None;
            activeRecipe.itemValue = itemToRepair;
            return true;
        }

        return false;
    }

    private bool CalculateItemRepairTool(out ItemValue item)
    {
        int itemCount = 0;
        float currentRepairTool = 0;
        item = ItemValue.None;
        foreach (InventoryField invItem in items)
        {
            if (!invItem.IsEmpty())
            {
                itemCount++;

                if (item.Equals(ItemValue.None))
                {
                    if (ItemBase.list[invItem.itemValue.type].MaxUseTimes == 0)
                    {
                        return false;
                    }

                    item = invItem.itemValue;
                    // Each copy adds its share of remaining use (max - used) / max; the total is
                    // capped at 1, so two half-worn copies make one fully repaired item.
                    currentRepairTool = ((float)ItemBase.list[invItem.itemValue.type].MaxUseTimes - invItem.itemValue.usetimes) / (float)(ItemBase.list[invItem.itemValue.type].MaxUseTimes);
                }
                else
                {
                    // Every non-empty slot must hold exactly the same ItemValue as the first, or
                    // no merge takes place.
                    if (!item.Equals(invItem.itemValue))
                    {
                        return false;
                    }
                    currentRepairTool += ((float)ItemBase.list[invItem.itemValue.type].MaxUseTimes - invItem.itemValue.usetimes) / (float)(ItemBase.list[invItem.itemValue.type].MaxUseTimes);
                }
            }
        }

        // One item alone cannot be merged with itself.
        if (itemCount == 1)
        {
            return false;
        }

        currentRepairTool = Mathf.Min(1, currentRepairTool);

        int repairIncrements = (int)Mathf.Min((currentRepairTool * ItemBase.list[item.type].MaxUseTimes), ItemBase.list[item.type].MaxUseTimes);

        item.usetimes = ItemBase.list[item.type].MaxUseTimes - repairIncrements;

        return !item.Equals(ItemValue.None);
    }

    /**
     * Updates the crafting progress, and actually crafts the item if the progress is complete.
     * Crafted items are removed from the input grid, and items that don't belong to the recipe are cleared out of the grid.
     */
    protected void Update()
    {
        // If the input grid is empty, stop trying to craft.
        if (IsItemStackEmpty())
        {
            isCrafting = false;
        }

        // If we're not actively crafting, and we don't have an active recipe,
        // don't update the displayed crafting information.
        if (!isCrafting || activeRecipe == null)
        {
            if (activeRecipe == null)
            {
                lblCount.text = "0";
                lblTime.text = string.Format("{0}:{1}{2}", 0, 0, 0);
            }
            craftingTimeRemaining = -1;
            // While idle, the start tick follows the world clock, so time spent idle is never
            // counted as crafting progress once crafting starts.
            craftingStartTick = GameClock.Instance.WorldTicks;
            return;
        }
        // Since we're crafting, the crafting grid should have a label set.
        lblOutputString.text = Localization.Get(activeRecipe.GetName());
        // -1 means no timer has been started; any other value, including 0 or a negative value, is
        // treated as a timer that is running.
        if (craftingTimeRemaining == -1)
        {
            craftingTimeRemaining = GetModifiedRecipeTime();
        }

        // We haven't calculated a timestamp to count crafting progress from yet.
        // This can happen if we load a save game.
        if (craftingStartTick == 0)
        {
            craftingStartTick = GameClock.Instance.WorldTicks;
        }

        InventoryField stack = uiInvGridCraftedItem.GetItemStack()[0];
        if (!stack.itemValue.type.Equals(ItemValue.None.type))
        {
            if(activeRecipe != null)
            {
                if (!activeRecipe.itemValue.type.Equals(stack.itemValue.type))
                {
                    putOutputInBagOrQuickAccess();
                    GM.ShowTooltip("Moving output overflow to inventory.");
                }
            }            
        }

        // How many ticks have elapsed since we started crafting. 20 ticks is a second.
        ulong ticksDifference = GameClock.Instance.WorldTicks - craftingStartTick;
        // The amount of time that has elapsed in seconds.
        float secondsElasped = ticksDifference / 20;
        // How many items have been crafted in that time.
        int craftableCount = (int)(GetModifiedRecipeTime() == 0 ? 64 : secondsElasped / GetModifiedRecipeTime());
        // The remaining time left that hasn't elapsed.
        float remainderSeconds = GetModifiedRecipeTime() == 0 ? 0 : secondsElasped % GetModifiedRecipeTime();
        int startCount = stack.count;

        CraftingGrid crafter;
        // If the number of items we should be able to craft is 0, we skip this.
        if (craftableCount > 0)
        {
            for (int i = 0; i < craftableCount; i++)
            {
                crafter = new CraftingGrid(items, col, row);
                // As long as we can still produce an item, we'll do it.
                if (crafter.CanCraft(activeRecipe))
                {
                    // When the output stack cannot take another batch, it is written back to the
                    // slot first so that putOutputInBagOrQuickAccess moves the full stack, and
                    // then counting starts again from an empty stack.
                    if (!stack.CanStack(activeRecipe.count))
                    {
                        uiInvGridCraftedItem.SetItemInSlot(0, stack);
                        putOutputInBagOrQuickAccess();
                        stack.count = 0;
                        startCount = 0;
                    }

                    // The item stack should immediately overflow to a new stack if it completely fills the previous stack.
                    stack.count += activeRecipe.count;

                    // Actually crafts the item and removes it from the input grid.
                    if (stack.count > 0 && stack.itemValue.type != activeRecipe.itemValue.type)
                    {
                        stack.itemValue = activeRecipe.itemValue;
                    }
                    // A new CraftingGrid is built over items on every pass, so CanCraft on the
                    // next pass sees the ingredients this Remove took away.
                    crafter.Remove(activeRecipe, 1);
                    // Updates the input grid contents and icons with the new changes.
                    SetContent(items);
                    // ClearBadItems runs after every crafted item, so any slot the recipe does not
                    // use is sent to the bag, the belt or the ground while crafting goes on.
                    ClearBadItems();
                }
            }
            uiInvGridCraftedItem.SetItemInSlot(0, stack);
        }
        // Subtracts out the remaining time that isn't elapsed in seconds towards crafting another item.
        // This is used to hand off some amount of time between items created.
        craftingTimeRemaining -= remainderSeconds;

        crafter = new CraftingGrid(items, col, row);
        float maxPossible = 0;
        // Determines how many more items you can produce with the current input items
        if (crafter.CanCraft(activeRecipe))
        {
            // Passing 1000 caps the number of possible batches that are counted; it is only used
            // for the count and time labels.
            maxPossible = activeRecipe.RemoveRecipeFromItemStack(InventoryField.SimpleItemArray(items), 1000);
        }
        float craftingEstimateSeconds = maxPossible * GetModifiedRecipeTime();
        // The part of the current item that has already passed is taken off the estimate: 4
        // batches of 10 seconds with 6 seconds left give 40 - (10 - 6) = 36 seconds.
        craftingEstimateSeconds -= GetModifiedRecipeTime() - craftingTimeRemaining;
        craftingEstimateSeconds = craftingEstimateSeconds < 0 ? 0 : craftingEstimateSeconds;
        // How many items can be made with the current input grid.
        maxPossible *= activeRecipe.count;
        lblCount.text = maxPossible.ToString();
        // This shows minutes and seconds and pads seconds below 10 with a zero, so 65 seconds
        // shows as "1:05".
        lblTime.text = string.Format("{0}:{1}{2}", (int)craftingEstimateSeconds / 60, ((int)craftingEstimateSeconds % 60) < 10 ? "0" : string.Empty, (int)craftingEstimateSeconds % 60);

        // If we can't produce any more items, we're done crafting. Necessary when the grid crafting stock goes down, or repair runs out of items.
        if (!crafter.CanCraft(activeRecipe))
        {
            sprPercentage.fillAmount = 0;
            sprIconFilled.fillAmount = 0;
            activeRecipe = null;
            sprIcon.gameObject.SetActive(false);
            sprIconFilled.gameObject.SetActive(false);
            isCrafting = false;
            lblCount.text = "0";
            lblTime.text = string.Format("{0}:{1}{2}", 0, 0, 0);
            return;
        }

        // If the crafting timer has elapsed, craft a single item.
        if (craftingTimeRemaining <= 0)
        {
            if (!stack.CanStack(activeRecipe.count))
            {
                putOutputInBagOrQuickAccess();
                stack.count = 0;
                startCount = 0;
            }
            stack.count += activeRecipe.count;
            stack.itemValue = activeRecipe.itemValue;

            // Actually crafts the item and removes it from the input grid.
            crafter.Remove(activeRecipe, 1);
            // Updates the input grid contents and icons with the new changes.
            SetContent(items);
            ClearBadItems();

            // Resets the crafting time for a new item.
            craftingTimeRemaining = GetModifiedRecipeTime();

            crafter = new CraftingGrid(items, col, row);
            // As above, makes sure we're done crafting.
            if (!crafter.CanCraft(activeRecipe))
            {
                isCrafting = false;
            }
        }


        if (isCrafting)
        {
            // The fill is the share of the current item that is done; with a modified recipe time
            // of zero the item is done at once.
            sprPercentage.fillAmount = GetModifiedRecipeTime() == 0 ? 1 : 1 - (craftingTimeRemaining / GetModifiedRecipeTime());
            sprIconFilled.fillAmount = sprPercentage.fillAmount;
        }
        else
        {
            sprPercentage.fillAmount = 0;
            sprIconFilled.fillAmount = 0;
            activeRecipe = null;
            sprIcon.gameObject.SetActive(false);
            sprIconFilled.gameObject.SetActive(false);
            if (uiInvGridCraftedItem != null)
            {
                uiInvGridCraftedItem.EnableBackground(0, false);
            }
        }

        if (startCount != stack.count)
        {
            uiInvGridCraftedItem.SetContent(new InventoryField[] { stack }, true);
            // Don't play a 'crafting complete' sound if we're just taking something out of the grid.
            if ((GetModifiedRecipeTime() == 0 && IsItemStackEmpty()) || (GetModifiedRecipeTime() != 0))
            {
                GM.World.audioManager.PlayLocalOneShot(GM.World.GetLocalPlayerId(), "Crafting/craft_complete_item");
            }
        }

        // Remove ticks that have been accounted for and try to craft more from the remainder.
        craftingStartTick = GameClock.Instance.WorldTicks;
        // The frame time counts only the part of the frame that the whole tick seconds above did
        // not count.
        craftingTimeRemaining -= Mathf.Max(0, Time.deltaTime - secondsElasped);
    }

    /**
	 * Moves items that don't belong to the active recipe out of the grid, into the bag, the belt or the world.
	 */
    public void ClearBadItems()
    {
        // Forge recipes are specifically allowed to have a single item in them that doesn't exist elsewhere in the recipe.
        if (activeRecipe != null && activeRecipe.wildcardForgeCategory && !IsItemStackEmpty())
        {
            for (int i = 0; i < items.Length; i++)
            {
                // In a wildcard smelt, only weightless slots are cleared out; weighed items stay
                // in the grid as fuel for the smelt.
                if (ItemBase.list[items[i].itemValue.type].Weight <= 0)
                {
                    if (items[i].IsEmpty())
                    {
                        items[i] = default(InventoryField);
                    }
                    else
                    {
                        // Whatever the bag and belt cannot hold is dropped near the player, so no
                        // item is lost.
                        NGuiInvGrid.TransferItemStackToBagAndBeltNoUpdate(uiBag, uiQuickAccess, ref items[i], null, null);
                        if (!items[i].IsEmpty())
                        {
                            PutItemStackInWorld(items[i]);
                            items[i].SetEmpty();
                        }
                        else
                        {
                            items[i] = default(InventoryField);
                        }
                    }
                }
            }
            uiBag.UpdateContent();
            uiQuickAccess.UpdateContent();
        }
        // Clears out everything from the grid that doesn't belong here.
        else if (activeRecipe != null)
        {
            CraftingGrid crafter = new CraftingGrid(items, col, row);
            for (int i = 0; i < items.Length; i++)
            {
                // If ingredients does not contain the slot index, the item in the slot doesn't belong here.
                if (!activeRecipe.ingredients.ContainsKey(crafter.IdxToGridPos(i)))
                {
                    if (items[i].IsEmpty())
                    {
                        items[i] = default(InventoryField);
                    }
                    else
                    {
                        NGuiInvGrid.TransferItemStackToBagAndBeltNoUpdate(uiBag, uiQuickAccess, ref items[i], null, null);
                        if (!items[i].IsEmpty())
                        {
                            PutItemStackInWorld(items[i]);
                            items[i].SetEmpty();
                        }
                        else
                        {
                            items[i] = default(InventoryField);
                        }
                    }
                }
            }
            uiBag.UpdateContent();
            uiQuickAccess.UpdateContent();
        }
        else if (!isCrafting)
        {
            for (int i = 0; i < items.Length; i++)
            {
                // This check does not depend on i; when the output slot holds a stack the user
                // placed there, every slot is simply blanked and nothing is moved to the bag.
                if (!uiInvGridCraftedItem.IsItemPlacedByUser())
                {
                    if (items[i].IsEmpty())
                    {
                        items[i] = default(InventoryField);
                    }
                    else
                    {
                        NGuiInvGrid.TransferItemStackToBagAndBeltNoUpdate(uiBag, uiQuickAccess, ref items[i], null, null);
                        if (!items[i].IsEmpty())
                        {
                            PutItemStackInWorld(items[i]);
                            items[i].SetEmpty();
                        }
                        else
                        {
                            items[i] = default(InventoryField);
                        }
                    }
                }
                else
                {
                    items[i] = default(InventoryField);
                    continue;
                }
            }
            uiBag.UpdateContent();
            uiQuickAccess.UpdateContent();
        }
        SetContent(items);
    }

    /**
	 * Update the output slot for crafting.
	 */
    public void UpdateCraftedItem()
    {
        if (uiInvGridCraftedItem == null)
        {
            return;
        }
        //The crafted items currently in the grid.
        InventoryField outputStack = uiInvGridCraftedItem.GetItemStack()[0];
        int temp;
        activeRecipe = CraftingManager.GetCraftableRecipe(new CraftingGrid(InventoryField.SimpleItemArray(items), col, row), out temp);
        // A stack the user placed in the output slot is kept only while a recipe matches;
        // otherwise the slot shows empty.
        InventoryField[] convertedContent = new InventoryField[] { (activeRecipe != null || !uiInvGridCraftedItem.IsItemPlacedByUser()) ? new InventoryField(outputStack.itemValue, outputStack.count) : InventoryField.EmptyInventoryField };
        //If we're actively crafting, we still need to update the output slot to find out if we've changed item types.
        if (isCrafting)
        {
            //If the stack isn't emptys, and we have an active recipe.
            if (!outputStack.itemValue.type.Equals(ItemValue.None.type) && activeRecipe != null)
            {
                //If the output slot contains a different type of item from the expected output, abort crafting
                if (!activeRecipe.itemValue.type.Equals(outputStack.itemValue.type))
                {
                    isCrafting = false;
                    putOutputInBagOrQuickAccess();
                    uiInvGridCraftedItem.ClearItemStack();
                    uiInvGridCraftedItem.UpdateContent();
                    convertedContent = new InventoryField[] { default(InventoryField) };
                    sprPercentage.fillAmount = 0;
                    sprIconFilled.fillAmount = 0;
                    GM.ShowTooltip("Moving output overflow to inventory.");
                }
            }
        }
        uiInvGridCraftedItem.SetContent(convertedContent);

        //Set up variables for calculating crafting estimates
        CraftingGrid crafter = new CraftingGrid(InventoryField.SimpleItemArray(items), col, row);
        float craftableAmount = 0;
        float craftingEstimateSeconds = 0;
        bool wildcardRecipe = false;
        //Recipe is repair
        if (GetRepairRecipe())
        {
            //Time remaining until recipe craft is equal to the modified recipe time.
            craftingTimeRemaining = GetModifiedRecipeTime();
            craftableAmount = 1;
            craftingEstimateSeconds = (craftableAmount * GetModifiedRecipeTime());
            craftableAmount *= activeRecipe.count;
        }
        else if (activeRecipe != null)
        {
            // This section of code is for the forging recipe with a wildcard category.
            // It lets you take a bunch of stuff and throw it in an oven, smelt it, and get it all back into a base forged item.
            if (activeRecipe.wildcardForgeCategory)
            {
                ItemValue recipeValue = activeRecipe.itemValue;
                //How long it takes to smelt the base item down, before the CraftTimer setting.
                float forgeBaseTime = activeRecipe.craftingTime * 0.2f;

                //Fallback in case there's an object in the oven that is neither weighted nor a block with mass
                bool unsmeltableItem = false;
                activeRecipe = new Recipe();
                activeRecipe.scrapable = false;
                activeRecipe.wildcardForgeCategory = false;
                activeRecipe.craftingArea = "";
                activeRecipe.craftingTool = ItemValue.None;
                activeRecipe.itemValue = recipeValue;
                for (int i = 0; i < items.Length; i++)
                {
                    Vector2i ingredientIndex = new Vector2i((i % col) - 2, (i / row) - 2);
                    if (!items[i].IsEmpty())
                    {
                        if (ItemBase.list[items[i].itemValue.type].Weight > 0)
                        {
                            // Yield is based on weight: 10 items weighing 3 each, smelted into a
                            // base item weighing 2, give 10 * 3 / 2 = 15 items.
                            craftableAmount += items[i].count * ((float)ItemBase.list[items[i].itemValue.type].Weight / ItemBase.list[recipeValue.type].Weight);
                            activeRecipe.AddIngredient(ingredientIndex, items[i].itemValue, items[i].count);
                        }
                        else if (BaseBlock.list[items[i].itemValue.ToBlockValue().type].Mass > 0)
                        {
                            craftableAmount += items[i].count * ((float)BaseBlock.list[items[i].itemValue.ToBlockValue().type].Mass / ItemBase.list[recipeValue.type].Weight);
                            activeRecipe.AddIngredient(ingredientIndex, items[i].itemValue, items[i].count);
                        }
                        else
                        {
                            unsmeltableItem = true;
                        }

                    }
                }
                if (!unsmeltableItem)
                {
                    // Partly made base items are dropped before time and count are set: 15.8
                    // smelts 15 items.
                    craftingEstimateSeconds += (int)craftableAmount * forgeBaseTime;
                    activeRecipe.count = (int)craftableAmount;
                    activeRecipe.craftingTime = (int)craftingEstimateSeconds;
                    craftingEstimateSeconds = GetModifiedRecipeTime();
                    wildcardRecipe = true;
                }
                else
                {
                    activeRecipe = null;
                }
            }
            //Perform regular crafting and calculate for estimates.
            else
            {
                // The loop runs on crafter, a copy built from SimpleItemArray, so counting how
                // many batches are possible does not empty the shown grid.
                while (crafter.CanCraft(activeRecipe))
                {
                    craftableAmount++;
                    crafter.Remove(activeRecipe, 1);
                }

                craftingEstimateSeconds = (craftableAmount * GetModifiedRecipeTime());
                craftableAmount *= activeRecipe.count;
            }
        }

        if (activeRecipe == null)
        {
            sprPercentage.fillAmount = 0;
            craftingTimeRemaining = -1;
            isCrafting = false;
        }
        else
        {
            sprIcon.gameObject.SetActive(true);
            sprIconFilled.gameObject.SetActive(true);
            sprIcon.spriteName = activeRecipe.GetIcon();
            sprIconFilled.spriteName = sprIcon.spriteName;
        }
        craftingEstimateSeconds = craftingEstimateSeconds < 0 ? 0 : craftingEstimateSeconds;
        lblCount.text = ((int)craftableAmount).ToString();
        lblTime.text = string.Format("{0}:{1}{2}", (int)craftingEstimateSeconds / 60, ((int)craftingEstimateSeconds % 60) < 10 ? "0" : string.Empty, (int)craftingEstimateSeconds % 60);

        if (activeRecipe != null && uiListCraftableItems != null)
        {
            lblOutputString.text = Localization.Get(activeRecipe.GetName());
            if (!wildcardRecipe)
            {
                // Wildcard smelting recipes are made up on the fly and are kept out of the
                // craftable list.
                uiListCraftableItems.AddRecipe(activeRecipe);
            }
        }
        previewRecipe = activeRecipe;
    }
    /**
	 * Determines if this output slot is empty.
	 */
    protected bool isOutputEmpty()
    {
        return uiInvGridCraftedItem.GetItemStack()[0].itemValue.Equals(ItemValue.None);
    }

    /**
     * Called by the user pressing a recipe button from the item list.
     */
    public void SetSelectedRecipe(Recipe _recipe)
    {
        // A null recipe resets the timer; if a recipe was active before, the branch below also
        // moves the output out and stops crafting.
        if (_recipe == null)
        {
            craftingTimeRemaining = -1f;
        }
        if (activeRecipe != _recipe)
        {
            activeRecipe = _recipe;
            previewRecipe = activeRecipe;
            craftingTimeRemaining = GetModifiedRecipeTime();
            sprPercentage.fillAmount = 0f;
            sprIconFilled.fillAmount = 0f;
            putOutputInBagOrQuickAccess();

            isCrafting = false;
        }
    }

    /**
     * Called by the user hovering over a recipe button from the item list.
     */
    public void OutlineRecipe(Recipe _recipe)
    {
        HightlightRecipeGrid(_recipe);
        sprIcon.gameObject.SetActive(true);
        sprIconFilled.gameObject.SetActive(true);
        sprIcon.spriteName = _recipe.GetIcon();
        sprIconFilled.spriteName = sprIcon.spriteName;
        lblOutputString.text = Localization.Get(_recipe.GetName());
    }

    public void HightlightCraftedGrid()
    {
        uiInvGridCraftedItem.EnableBackground(0, true);
    }

    public void HightlightCraftingGrid()
    {
        HightlightExpectedIngredients(true);
    }

    public void putOutputInBagOrQuickAccess()
    {
        // Each stack is moved by copy; leftovers go to the ground, and afterwards the output slot
        // is always cleared.
        foreach (InventoryField invItem in uiInvGridCraftedItem.GetItemStack())
        {
            InventoryField itemStack = invItem;
            if (itemStack.IsEmpty())
            {
                continue;
            }
            TransferItemStackToBagAndBeltNoUpdate(uiBag, uiQuickAccess, ref itemStack, null, null);
            if (!itemStack.IsEmpty())
            {
                PutItemStackInWorld(itemStack);
                itemStack.SetEmpty();
            }
        }
        uiInvGridCraftedItem.ClearItemStack();
        uiBag.UpdateContent();
        uiQuickAccess.UpdateContent();
    }

    /**
	 * Highlights the slots of the crafting grid that the active or previewed recipe expects,
     * or all slots if requested.
	 */
    private void HightlightExpectedIngredients(bool _highlightAll)
    {
        if (uiInvGridCraftedItem != null)
        {
            uiInvGridCraftedItem.EnableBackground(0, false);
        }
        // Loops go from -col/2 to col/2, so this assumes odd grid sizes centred on (0, 0).
        for (int x = -col / 2; x <= col / 2; x++)
        {
            for (int y = -row / 2; y <= row / 2; y++)
            {
                Vector2i gridPosition = new Vector2i(x, y);
                bool isPartOfRecipe = _highlightAll;
                // Slots the active recipe uses are lit; the preview recipe is used only when no
                // recipe is active.
                isPartOfRecipe |= activeRecipe == null ? false : activeRecipe.ingredients.ContainsKey(gridPosition);
                if (activeRecipe == null) {
                    isPartOfRecipe |= previewRecipe == null ? false : previewRecipe.ingredients.ContainsKey(gridPosition);
                }
                int i = CraftingGrid.GridPosToIdx(x, y, col, row);
                EnableBackground(i, isPartOfRecipe);
                EnableBackgroundPreview(i, isPartOfRecipe, ItemValue.None);
            }
        }
    }
    /**
	 * Highlights the independent recipe ingredients in the crafting grid.
	 */
    private void HightlightRecipeGrid(Recipe _recipe)
    {
        if (uiInvGridCraftedItem != null)
        {
            uiInvGridCraftedItem.EnableBackground(0, false);
        }
        for (int x = -col / 2; x <= col / 2; x++)
        {
            for (int y = -row / 2; y <= row / 2; y++)
            {
                Vector2i gridPosition = new Vector2i(x, y);
                bool isPartOfRecipe = false;
                isPartOfRecipe |= _recipe == null ? false : _recipe.ingredients.ContainsKey(gridPosition);
                int i = CraftingGrid.GridPosToIdx(x, y, col, row);
                // This uses _recipe without the null check on the line above, so a null recipe
                // throws here.
                if (_recipe.ingredients.ContainsKey(gridPosition))
                {
                    EnableBackground(i, true);
                    EnableBackgroundPreview(i, isPartOfRecipe, _recipe.ingredients[gridPosition].itemValue);
                }
                else
                {
                    EnableBackground(i, false);
                    EnableBackgroundPreview(i, isPartOfRecipe, ItemValue.None);
                }
            }
        }
    }
    /**
     * Called when an item is taken out of the crafted item slot.
     */
    public void OnInvGridItemRemoved(NGuiInvGrid _invGrid, int _idx, InventoryField _itemStack)
    {
        if (_invGrid == uiInvGridCraftedItem)
        {
            if (uiInvGridCraftedItem.IsItemPlacedByUser())
            {
                ClearItemStack();
            }
            if (activeRecipe == null)
            {
                return;
            }
            // Taking the output out until the slot is empty clears the selection.
            if (uiInvGridCraftedItem.IsItemStackEmpty())
            {
                activeRecipe = null;
                uiListCraftableItems.UnSelectAll();
            }
            UpdateCraftedItem();
            HightlightExpectedIngredients(false);
            GM.World.audioManager.PlayLocalOneShot(GM.World.GetLocalPlayerId(), "Crafting/craft_take_item");
        }
    }

    /**
     * Breaks an item placed in the crafted item slot down into the ingredients of its scrap recipe.
     */
    public void OnInvGridItemAdded(NGuiInvGrid _invGrid, int _idx, InventoryField _itemStack)
    {
        if (_invGrid == uiInvGridCraftedItem)
        {
            // An item dropped into the output slot is broken down: the ingredients of its first
            // scrapable recipe, times the stack count, are put into the grid.
            Recipe craftableRecipe = CraftingManager.GetFirstScrapableRecipe(_itemStack.itemValue);
            if (craftableRecipe != null)
            {
                CraftingGrid crafter = new CraftingGrid(items, col, row);
                crafter.Add(craftableRecipe, _itemStack.count);
                SetContent(items);
                GM.World.audioManager.PlayLocalOneShot(GM.World.GetLocalPlayerId(), "Crafting/craft_breakdown_item");
            }
        }
    }

    /**
	 * Determines whether dropping an item into the crafting grid is enabled.
	 */
    public override bool IsDropEnabled()
    {
        if (!base.IsDropEnabled())
        {
            return false;
        }
        if (uiInvGridCraftedItem == null)
        {
            return true;
        }
        // The input grid accepts no drops while the output slot holds a stack the user placed
        // there.
        if (uiInvGridCraftedItem.IsItemPlacedByUser())
        {
            return false;
        }
        return true;
    }

    private void PutItemStackInWorld(InventoryField _stack)
    {
        // The offset of (0.5, 0, 0.5) places the drop next to the player rather than exactly at
        // the player's position.
        GM.DropEntityItemServer((int)_stack.itemValue.rawData, _stack.count, GM.World.GetLocalPlayer().GetPosition(), Vector3.zero, new Vector3(0.5f, 0, 0.5f), DropTypes.Harvest, GM.World.GetLocalPlayer().entityId);
        GM.World.audioManager.PlayOneShot(GM.World.GetLocalPlayer().entityId, "itemdropped");
    }

    /**
     * Button delegate that executes when the crafting start button is hit.
     */
    public void NGuiButtonOnClick(Transform _t)
    {
        if (_t.Equals(btnCraft))
        {
            StartCrafting();
        }
    }

    /**
     * Actually starts crafting for the current item in the crafting grid.
     */
    protected void StartCrafting()
    {
        if (!isCrafting)
        {
            GM.World.audioManager.PlayOneShot(GM.World.GetLocalPlayer().entityId, "Crafting/craft_click_craft");
        }
        // Pressing the button again while already crafting does not play the click sound again,
        // and it does not restart the timer.
        isCrafting = true;
    }
}
