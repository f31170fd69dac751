namespace IXVEVO.PC.BL.ReservationDemands
{
    /// <summary>
    /// Who added a reservation demand; stored as an int in IReservationDemand.Source.
    /// </summary>
    public enum ResrevationDemandSources
    {
        ByUser
    }
}
