namespace QuavaNex.VisualStudio.WLMModel
{
    /// <summary>
    /// Differente filtering types
    /// </summary>
    public enum FilterType
    {
        StringFilter,
        IntFilter,
        DateFilter,
        FloatFilter
    }
}
