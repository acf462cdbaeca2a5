namespace Fennetix.EDocuments.Constants.DianPayRoll
{
    /// <summary>
    /// Grupos de OverTimeType de pag 28 resolución funcional
    /// </summary>
    public enum PayRollOverTimeType
    {
       /// <summary>
       /// Groups 1-7 of overtime and surcharge hours. Values start at 1, so a default 0 is not a
       /// member.
       /// </summary>
       ExtraDayTime=1, 
        ExtraNightTime = 2,
        NightSurchargeTime = 3,
        ExtraSundayDaytimeHolidays = 4,
        SundayFestiveDaytimeSurcharge = 5,
        ExtraSundayFestiveNightTime = 6,
        SundayFestiveNightSurchargeTime = 7 
    }
}
