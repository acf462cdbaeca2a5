using ERP.Constants.Others;

namespace ERP.Entities.Integration;

/// <summary>One finding of an integration API request: the record it is about, its kind and its text.</summary>
public partial class RequestResponse
{
    public RequestResponse(string id, ResponseTypeMessage responseType, string message)
    {
        Id = id;
        ResponseType = responseType;
        Message = message;
    }

    public string Id { get; set; }
    public ResponseTypeMessage ResponseType { get; set; }
    public string Message { get; set; }
}
