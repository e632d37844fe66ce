namespace Ufida.T.EAP.QueryExt.DTO
{
    /// <summary>
    /// Which search a query list comes from. Advance and Advanced name the same search.
    /// </summary>
    public enum SearchStyle
    {
        Simple,
        Advance,
        Advanced = Advance
    }
}
