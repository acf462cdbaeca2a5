namespace ERP.Entities.Mobile;

public partial class itcontab
{
    public int docrelaID { get; set; }
    public string numdocr { get; set; }
    public string tdr { get; set; }
}
