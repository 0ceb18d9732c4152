namespace CydeZo.Model.Entities.Pohoda.dbTables
{
    /// <summary>
    /// Sestavy ekviv. členů pro kontrolní hlášení a pro info o dodání na adresu jiné osoby (EU)
    /// </summary>
    class eCmDPH
    {
    }
}
