namespace ERP.Constants;

/// <summary>Motivo de retiro del contrato (contrato.motivoretiro).</summary>
public static class MotivoRetiro
{
    public static readonly CodNom SinJustaCausa = new CodNom("SinJustaCausa", "Sin justa causa");
}
