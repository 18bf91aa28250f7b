/*
 * Keeps a campfire's fuel, input, utensil and output slots plus a burn timer in ticks and a cook
 * timer in seconds, and advances them on the server. UpdateTick stamps the clock on first use,
 * recounts stacked fuel, syncs the block's light meta, then, only while fuel remains, burns fuel
 * and cooks for the ticks elapsed since the last stamp, capped at the fuel left. Fuel is always
 * taken from the last fuel slot after moveFuelDown shifts stacks toward it. Setters and changed
 * ticks go through setModified, which recounts stored fuel first. read must consume fields in
 * exactly the order write emits them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Random = System.Random;

public class TileEntityCampfire : TileEntity
{
    /// <summary>
    /// These are bit flags ORed into dataObject during a tick to mark what changed; a burning tick
    /// and the slot setters reset dataObject to 0 first.
    /// </summary>
    public const int ChangedFuel = 1;

    public const int ChangedInput = 2;

    public const int OutputItemAdded = 4;

    private const float burnSpeed = 1f;

    private const float cookSpeedStep = 0.1f;

    private InventoryField[] fuelStacks;

    private InventoryField[] inputStacks;

    private InventoryField utensilStack;

    private InventoryField outputStack;

    private Recipe currentRecipe;

    /// <summary>
    /// Ticks left on the item currently burning; GetFuelLeft divides by 20 to get seconds.
    /// </summary>
    private int burnFuelTimeLeft;

    private ItemValue burnFuelItemValue;

    /// <summary>
    /// Zero means not yet stamped; UpdateTick and GetFuelLeft treat it specially.
    /// </summary>
    private ulong worldTimeTouched;

    public bool isCooking;

    /// <summary>
    /// Ticks of fuel still sitting in fuelStacks, rebuilt by recalcStoredFuel rather than updated
    /// incrementally.
    /// </summary>
    private int storedFuelTimeLeft;

    private ItemValue cachedItemValue;

    private float cookingTimeLeft;

    private bool wasCooking;

    private bool isServer;

    public bool isOpeningUI;

    public bool isClosingUI;

    public TileEntityCampfire(Chunk _chunk) : base(_chunk)
    {
        fuelStacks = new InventoryField[3];
        inputStacks = new InventoryField[4];
        utensilStack = new InventoryField(ItemValue.None, 0);
        burnFuelTimeLeft = 0;
        dataObject = 0;
    }

    private void updateLightState(World world)
    {
        BlockValue blockValue = world.GetBlock(ToWorldPos());
        // meta is rewritten only when it differs from CanOperate, so an unchanged fire sends
        // no RPC each tick.
        if (!CanOperate(GameClock.Instance.WorldTicks) && blockValue.meta != 0)
        {
            blockValue.meta = 0;
            world.SetBlockRPC(ToWorldPos(), blockValue);
        }
        else if (CanOperate(GameClock.Instance.WorldTicks) && blockValue.meta == 0)
        {
            blockValue.meta = 15;
            world.SetBlockRPC(ToWorldPos(), blockValue);
        }
    }

    /// <summary>
    /// Both terms are truncated to whole seconds separately, so 19 burning ticks with empty stacks
    /// give 0 and the fire counts as unable to operate.
    /// </summary>
    public bool CanOperate(ulong _worldTimeInTicks)
    {
        return GetFuelLeft(_worldTimeInTicks) + GetFuelInStorage() > 0;
    }

    public override void UpdateTick(World world)
    {
        this.isServer = !world.IsRemote();
        if (!this.isServer)
        {
            return;
        }

        // Stamping and returning on the first tick keeps elapsed time from being measured from
        // tick 0.
        if (this.worldTimeTouched == 0UL)
        {
            this.worldTimeTouched = GameClock.Instance.WorldTicks;
            return;
        }

        this.recalcStoredFuel();
        this.updateLightState(world);
        // Re-stamping while unlit means idle time is never charged against fuel added later.
        if (!this.IsBurning)
        {
            this.worldTimeTouched = GameClock.Instance.WorldTicks;
            return;
        }

        bool changed = false;
        this.dataObject = 0;
        // The same capped tick count drives cooking, so cooking never advances past the moment
        // fuel ran out.
        int elapsedTicks = this.getElapsedTicks(world);
        changed |= this.burnFuelTick(elapsedTicks);
        if (this.isCooking)
        {
            changed |= this.cookTick(world, elapsedTicks);
        }
        if (changed)
        {
            this.setModified();
        }
    }

    /// <summary>
    /// With no recipe set, isCooking becomes true but cookTick does nothing until a recipe exists.
    /// </summary>
    public void Cook()
    {
        this.isCooking = true;
        if (this.currentRecipe != null)
        {
            this.cookingTimeLeft = this.currentRecipe.craftingTime;
        }
        this.setModified();
    }

    public bool IsInputEmpty()
    {
        for (int i = 0; i < this.inputStacks.Length; i++)
        {
            if (!this.inputStacks[i].IsEmpty())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Recipes are tried from most to fewest ingredients; the first whose tool type equals the
    /// utensil's type and for which at least one batch is found in the inputs wins, otherwise null.
    /// </summary>
    public Recipe GetRecipeFromInputGrid()
    {
        List<Recipe> list = new List<Recipe>();
        list.AddRange(CraftingManager.GetCraftingAreaRecipes("campfire"));
        list.Sort(this.CompareRecipes);
        foreach (Recipe current in list)
        {
            int toolType = current.craftingTool.type;
            if (toolType.Equals(this.utensilStack.itemValue.type) &&
                current.RemoveRecipeFromItemStack(InventoryField.SimpleItemArray(this.inputStacks), 1) > 0)
            {
                return current;
            }
        }

        return null;
    }

    protected int CompareRecipes(Recipe r1, Recipe r2)
    {
        // Sorts in descending ingredient count: r1 with 3 and r2 with 1 gives -2, so r1 comes
        // first.
        return r2.ingredients.Count - r1.ingredients.Count;
    }

    private bool cookTick(World world, int elapsedTicks)
    {
        if (this.currentRecipe == null || !this.isCooking)
        {
            return false;
        }
        if (this.cookingTimeLeft <= 0f)
        {
            // A positive count from the SimpleItemArray form is taken as a batch being available;
            // the removal itself is then made on inputStacks.
            if (this.currentRecipe.RemoveRecipeFromItemStack(InventoryField.SimpleItemArray(this.inputStacks), 1) > 0)
            {
                this.currentRecipe.RemoveRecipeFromItemStack(this.inputStacks, 1);
                // The output becomes the recipe's item with one more than the previous output
                // count, whatever item the output held before.
                this.outputStack = new InventoryField(this.currentRecipe.itemValue, this.outputStack.count + 1);
                // Cooking continues with a fresh timer only while another batch remains; otherwise
                // the recipe is dropped.
                if (this.currentRecipe.RemoveRecipeFromItemStack(InventoryField.SimpleItemArray(this.inputStacks), 1) <= 0)
                {
                    this.currentRecipe = null;
                    this.isCooking = false;
                }
                else
                {
                    this.cookingTimeLeft = this.currentRecipe.craftingTime;
                }
                this.dataObject |= TileEntityCampfire.OutputItemAdded;
                this.dataObject |= TileEntityCampfire.ChangedInput;
            }
            else
            {
                this.currentRecipe = null;
                this.isCooking = false;
            }
        }
        // The timer counts seconds, 20 ticks each: 10 elapsed ticks take 0.5 off it.
        this.cookingTimeLeft -= elapsedTicks / 20f;
        return true;
    }

    /// <summary>
    /// Example: 5 ticks left, 10 elapsed gives -5; taking one item of fuel value 30 adds 600,
    /// leaving 595.
    /// </summary>
    private bool burnFuelTick(int elapsedTicks)
    {
        bool changed = false;
        if (this.storedFuelTimeLeft + this.burnFuelTimeLeft > 0)
        {
            this.burnFuelTimeLeft -= (int)(elapsedTicks * burnSpeed);
            // The loop ends because elapsed is capped at stored plus burning ticks and
            // storedFuelTimeLeft is recounted before this runs, so any deficit is covered by items
            // that moveFuelDown brings to the last slot.
            while (this.burnFuelTimeLeft < 0)
            {
                changed |= this.moveFuelDown(this.fuelStacks);
                if (!this.fuelStacks[this.fuelStacks.Length - 1].IsEmpty())
                {
                    this.burnFuelItemValue = this.fuelStacks[this.fuelStacks.Length - 1].itemValue;
                    this.burnFuelTimeLeft += ItemBase.GetFuelValue(this.fuelStacks[this.fuelStacks.Length - 1].itemValue) * 20;
                    this.fuelStacks[this.fuelStacks.Length - 1].count--;
                    if (this.fuelStacks[this.fuelStacks.Length - 1].count == 0)
                    {
                        this.fuelStacks[this.fuelStacks.Length - 1].SetEmpty();
                    }
                    this.dataObject |= TileEntityCampfire.ChangedFuel;
                }
            }
            // Any tick with fuel reports a change, so a burning fire calls setModified every tick.
            changed = true;
        }
        changed |= this.moveFuelDown(this.fuelStacks);
        return changed;
    }

    private int getElapsedTicks(World world)
    {
        int elapsedTicks = (int)(GameClock.Instance.WorldTicks - this.worldTimeTouched);
        this.worldTimeTouched = GameClock.Instance.WorldTicks;
        // Example: 100 ticks since the stamp with 40 ticks of fuel in total returns 40.
        return BlockHelper.FastMin(elapsedTicks, (int)((this.storedFuelTimeLeft + this.burnFuelTimeLeft) / burnSpeed));
    }

    public bool IsBurning
    {
        get
        {
            return storedFuelTimeLeft + burnFuelTimeLeft > 0;
        }
    }

    /// <summary>
    /// One pass from the end lets each stack move only one slot: [A, empty, empty] becomes [empty,
    /// A, empty], so several passes may be needed.
    /// </summary>
    private bool moveFuelDown(InventoryField[] stacks)
    {
        if (stacks.Length < 2)
        {
            return false;
        }
        bool result = false;
        for (int i = stacks.Length - 1; i > 0; i--)
        {
            if (stacks[i].IsEmpty() && !stacks[i - 1].IsEmpty())
            {
                stacks[i] = stacks[i - 1];
                stacks[i - 1].SetEmpty();
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Projects the burning remainder at a given time without changing state: 600 ticks left and
    /// 200 ticks since the stamp give 400 / 20 = 20 seconds. A zero time or stamp returns the
    /// unprojected value.
    /// </summary>
    public int GetFuelLeft(ulong _worldTimeInTicks)
    {
        if (_worldTimeInTicks == 0UL || worldTimeTouched == 0UL)
        {
            return burnFuelTimeLeft / 20;
        }
        float burnt = (_worldTimeInTicks - worldTimeTouched) * burnSpeed;
        return (int)Math.Max(burnFuelTimeLeft - burnt, 0f) / 20;
    }

    public int GetFuelInStorage()
    {
        return storedFuelTimeLeft / 20;
    }

    public InventoryField[] GetFuel()
    {
        return fuelStacks;
    }

    public void SetFuel(InventoryField[] _fuel)
    {
        fuelStacks = InventoryField.SimpleItemArray(_fuel);
        dataObject = 0;
        setModified();
    }

    public InventoryField[] GetInput()
    {
        return inputStacks;
    }

    public void SetInput(InventoryField[] _input)
    {
        inputStacks = InventoryField.SimpleItemArray(_input);
        dataObject = 0;
        setModified();
    }

    public InventoryField GetUtensil()
    {
        return utensilStack;
    }

    public void SetUtensil(InventoryField _utensil)
    {
        utensilStack = _utensil;
        dataObject = 0;
        setModified();
    }

    public InventoryField GetOutput()
    {
        return outputStack;
    }

    public void SetOutput(InventoryField _output)
    {
        outputStack = _output;
        setModified();
    }

    public ItemValue GetBurningItemValue()
    {
        return burnFuelItemValue;
    }

    public Recipe GetCurrentRecipe()
    {
        return currentRecipe;
    }

    /// <summary>
    /// Unlike the slot setters, this resets only the cook timer and does not call setModified; null
    /// leaves the timer unchanged.
    /// </summary>
    public void SetCurrentRecipe(Recipe _recipe)
    {
        currentRecipe = _recipe;
        if (_recipe != null)
        {
            cookingTimeLeft = _recipe.craftingTime;
        }
    }

    public float GetCookingTimeLeft()
    {
        return cookingTimeLeft;
    }

    /// <summary>
    /// Recounting first keeps storedFuelTimeLeft in step with fuelStacks whenever a change is
    /// flagged.
    /// </summary>
    protected override void setModified()
    {
        recalcStoredFuel();
        base.setModified();
    }

    private void recalcStoredFuel()
    {
        storedFuelTimeLeft = 0;
        for (int i = 0; i < fuelStacks.Length; i++)
        {
            if (!fuelStacks[i].IsEmpty())
            {
                // Stored as ticks: fuel value 30 with a count of 2 adds 30 * 2 * 20 = 1200.
                storedFuelTimeLeft += ItemBase.GetFuelValue(fuelStacks[i].itemValue) * fuelStacks[i].count * 20;
            }
        }
    }

    public override void read(BinaryReader _br)
    {
        base.read(_br);
        wasCooking = isCooking;
        // The sender's stamp is discarded; a client restamps with its own clock so its projection
        // starts from now.
        _br.ReadUInt64();
        if (!isServer)
        {
            worldTimeTouched = GameClock.Instance.WorldTicks;
        }
        int fuelCount = _br.ReadByte();
        fuelStacks = new InventoryField[fuelCount];
        for (int i = 0; i < fuelCount; i++)
        {
            fuelStacks[i].Read(_br);
        }
        int inputCount = _br.ReadByte();
        // inputEmpty stays true only when every incoming input slot is empty.
        bool inputEmpty = true;
        InventoryField[] input = new InventoryField[inputCount];
        for (int j = 0; j < inputCount; j++)
        {
            input[j].Read(_br);
            if (input[j].count > 0 && !input[j].itemValue.Equals(ItemValue.None))
            {
                inputEmpty = false;
            }
        }
        utensilStack.Read(_br);
        outputStack.Read(_br);
        int burnTimeLeft = _br.ReadInt32();
        uint burnItemRawData = _br.ReadUInt32();
        isCooking = _br.ReadBoolean();
        cookingTimeLeft = _br.ReadSingle();
        // The server always takes the incoming input; a client takes it only when opening the UI
        // with non-empty input, or when cooking now or before this read, and otherwise keeps its
        // own input slots.
        if (this.isOpeningUI && !inputEmpty || this.isCooking || this.wasCooking || this.isServer)
        {
            this.inputStacks = input;
            this.isOpeningUI = false;
            this.wasCooking = false;
        }

        // Only clients take the burn timer and burning item from the stream; the server keeps its
        // own.
        if (!isServer)
        {
            burnFuelTimeLeft = burnTimeLeft;
            burnFuelItemValue.rawData = burnItemRawData;
        }
        recalcStoredFuel();
        // The recipe is never read from the stream; it is rebuilt from the inputs and utensil
        // after every read.
        currentRecipe = GetRecipeFromInputGrid();
    }

    public override void write(BinaryWriter _bw)
    {
        base.write(_bw);
        _bw.Write(worldTimeTouched);
        // Slot counts are written as single bytes, and read sizes the fuel and input arrays from
        // them.
        _bw.Write((byte)fuelStacks.Length);
        for (int i = 0; i < fuelStacks.Length; i++)
        {
            fuelStacks[i].Write(_bw);
        }
        _bw.Write((byte)inputStacks.Length);
        for (int j = 0; j < inputStacks.Length; j++)
        {
            inputStacks[j].Write(_bw);
        }
        utensilStack.Write(_bw);
        outputStack.Write(_bw);
        _bw.Write(burnFuelTimeLeft);
        _bw.Write(burnFuelItemValue.rawData);
        _bw.Write(isCooking);
        _bw.Write(cookingTimeLeft);
    }

    public override TileEntityType GetTileEntityType()
    {
        return TileEntityType.Campfire;
    }
}
