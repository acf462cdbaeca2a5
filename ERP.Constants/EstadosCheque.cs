/*
 * Two cheque states as CodNom pairs of stored code and display name; nothing here collects them.
 */
namespace ERP.Constants;

/// <summary>Estados del cheque (cheque.estado).</summary>
public static class EstadosCheque
{
    public static readonly CodNom RecibidoPosfecha = new CodNom("RecibidoPosfecha", "Recibido posfecha");
    public static readonly CodNom Recibido = new CodNom("Recibido", "Recibido");
}
