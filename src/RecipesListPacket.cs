/*
 * Replaces the receiver's recipe set with the sender's. Write always serializes the full list from
 * CraftingManager, not this instance's recipes field. Read fills that field, and Process clears
 * the crafting manager and re-adds each received recipe after calling its Init.
 */
using System.Collections.Generic;
using System.IO;

public class RecipesListPacket : NetPackage
{
    /// <summary>
    /// Shared by all instances: the size is measured once by a trial Write and then reused by every
    /// later GetSize call.
    /// </summary>
    private static int cachedSize = 0;
    private List<Recipe> recipes;

    public RecipesListPacket() => this.recipes = new List<Recipe>();

    public override PackageType GetPackageType() => PackageType.RecipesList;

    public override void Read(BinaryReader _reader)
    {
        this.recipes.Clear();
        int count = _reader.ReadInt32();
        for (int index = 0; index < count; ++index)
        {
            Recipe recipe = new Recipe();
            recipe.Read(_reader);
            this.recipes.Add(recipe);
        }
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        Recipe[] allRecipes = CraftingManager.GetAllRecipes();
        _writer.Write(allRecipes.Length);
        foreach (Recipe recipe in allRecipes)
            recipe.Write(_writer);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        CraftingManager.ClearAllRecipes();
        foreach (Recipe recipe in this.recipes)
        {
            recipe.Init();
            CraftingManager.AddRecipe(recipe);
        }
    }

    public override int GetSize()
    {
        // While no recipes exist, the size stays 0 and is measured again on the next call. Once a
        // nonzero size is stored, it is never remeasured. The measured length includes whatever
        // base.Write adds.
        if (RecipesListPacket.cachedSize == 0 && CraftingManager.GetAllRecipes().Length > 0)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);
            this.Write(writer);
            RecipesListPacket.cachedSize = (int) writer.BaseStream.Length;
        }
        return RecipesListPacket.cachedSize;
    }
}
