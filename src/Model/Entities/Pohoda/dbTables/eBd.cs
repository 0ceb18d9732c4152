namespace CydeZo.Model.Entities.Pohoda.dbTables
{
    /// <summary>
    /// Jaký i-ASIS nebo FlexiBee úvazek
    /// </summary>
    class eBd
    {
    }
}
