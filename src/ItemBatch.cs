using System.Collections.Generic;
internal sealed class ItemBatch
{
    public readonly string Name;

    /// <summary>
    /// Set by callers; never recomputed from Items here.
    /// </summary>
    public decimal Total;

    public readonly List<Sale> Items = new List<Sale>();

    public ItemBatch(string name)
    {
        this.Name = name;
    }

    public int ItemCount()
    {
        return this.Items.Count;
    }
}
