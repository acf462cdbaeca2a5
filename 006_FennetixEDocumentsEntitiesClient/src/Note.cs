/*
 * Credit or debit note payload: BaseDocument plus note general information.
 */
namespace Fennetix.EDocuments.Entities.Client;

public class Note : BaseDocument
{
    public NoteGeneralInformation NoteGeneralInformation { get; set; }
}
