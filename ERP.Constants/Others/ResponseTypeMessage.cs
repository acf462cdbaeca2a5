namespace ERP.Constants.Others;

/// <summary>Tipo de mensaje de una respuesta de la API de integración.</summary>
public enum ResponseTypeMessage
{
    Ok = 0,
    Error = 1,
    Success = 2,
    Information = 3,
    SuccessOperation = 4,
    ErrorOperation = 5,
    Successful = 6,
    Existing = 7,
    Warning = 8,
    Info = 9,
}
