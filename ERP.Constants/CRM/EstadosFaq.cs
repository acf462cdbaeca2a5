namespace ERP.Constants.CRM;

public enum EstadosFaq
{
}
