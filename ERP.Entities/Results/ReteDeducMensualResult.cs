namespace ERP.Entities.Results;

public partial class ReteDeducMensualResult
{
    public decimal retededucmensual { get; set; }
}
