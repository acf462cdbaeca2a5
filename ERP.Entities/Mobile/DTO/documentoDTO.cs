namespace ERP.Entities.Mobile.DTO;

public partial class documentoDTO
{
    public string clasedoc { get; set; }
    public string clienteID { get; set; }
    public int estado { get; set; }
    public int id { get; set; }
    public List<itartDTO> Itarts { get; set; } = new List<itartDTO>();
    public List<itcontabDTO> Itcontabs { get; set; } = new List<itcontabDTO>();
    public List<itfpagoDTO> Itfpagos { get; set; } = new List<itfpagoDTO>();
    public string numero { get; set; }
    public string observac { get; set; }
    public string observac2 { get; set; }
    public bool revisado { get; set; }
    public string tipo { get; set; }
}
