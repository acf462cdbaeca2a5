namespace ERP.Constants;

public static class TiposConceptoNomina
{
    public static readonly CodNom Devengado = new CodNom("Devengado", "Devengado");
    public static readonly CodNom BeneficioNoBaseSalarial = new CodNom("BeneficioNoBaseSalarial", "Beneficio no base salarial");
    public static readonly CodNom Deducido = new CodNom("Deducido", "Deducido");
    public static readonly CodNom ApropiacionPrestacional = new CodNom("ApropiacionPrestacional", "Apropiacion prestacional");
    public static readonly CodNom SeguridadSocial = new CodNom("SeguridadSocial", "Seguridad social");
    public static readonly CodNom ApropiacionParafiscal = new CodNom("ApropiacionParafiscal", "Apropiacion parafiscal");
}
