namespace Fennetix.EDocuments.Constants.DianPayRoll
{
    /// <summary>
    /// Table 23. Información de periodo
    /// </summary>
    public enum PayRollPeriodType
    {
      /// <summary>
      /// None=0 is the unset default. Real periods run 1-6.
      /// </summary>
      None =0,
      Weekly=1,
      Decennial=2, 
      Fourteenth=3,
      Biweekly=4,
      Monthly=5,
      Other=6
    }

  
}
