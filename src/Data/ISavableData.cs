namespace Data
{
    /// <summary>
    /// Data that SaveSystem writes to the save file, as a block keyed by its type's name.
    /// </summary>
    public interface ISavableData
    {
    }
}
