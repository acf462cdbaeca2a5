namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// PayrollWorker
/// </summary>
public class PayRollWorker
{
    /// <summary>
    /// Nota DIAN: Atributo para identificar el tipo de trabajador, atributo numérico TIPOTRABAJADOR.
    /// ---Tipo------------------------
    /// Lista
    /// ---Longitud Mínima---
    /// 1
    /// ---Longitud Máxima---
    /// 2
    /// </summary> 
    public string WorkerType { get; set; }
    /// <summary>
    /// Nota DIAN: Atributo para identificar el tipo de trabajador, atributo numérico TIPOSUBTRABAJADOR.
    /// ---Tipo------------------------
    /// Lista
    /// ---Longitud Mínima---
    /// 2
    /// ---Longitud Máxima---
    /// 2
    /// </summary>
    public string WorkerSubType { get; set; }
    /// <summary>
    /// Nota DIAN: Atributo para identificar si el trabajador realiza una actividad de alto riesgo para pensión.
    /// ---Tipo------------------------
    /// Boolean
    /// ---Longitud Mínima---
    /// 4
    /// ---Longitud Máxima---
    /// 5
    /// </summary>
    public bool HighRiskPension { get; set; }
    /// <summary>
    /// Obligatorio: Tipo de documento del tercero
    /// </summary>
    public int IdentificationType { get; set; }
    /// <summary>
    /// Nota DIAN: Número de la cédula de ciudadanía del trabajador a la cual está asociado el documento electrónico de nómina individual.
    /// Obligatorio: Número del documento del tercero
    /// ---NumeroDocumento---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public decimal IdentificationNumber { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde a la información del primer apellido en caso de que aplique.
    /// ---PrimerApellido---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public string? FirstLastName { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde a la información del segundo apellido en caso de que aplique.
    /// ---SegundoApellido---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public string? LastName { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde a la información del primer nombre en caso de que aplique.
    /// ---PrimerNombre---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public string? FirstName { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde a la información de otros nombres en caso de que aplique.
    /// ---OtrosNombres---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public string? OtherNames { get; set; }
    /// <summary>
    /// Nota DIAN: Se debe informar el código de la ciudad o municipio de donde se genera la nómina, según códigos establecidos por el DANE.
    /// ---LugarTrabajadorLugarDomicilio---
    /// Tipo:(s) - Longitud Mínima: 5 - Longitud Máxima: 5
    /// </summary>
    public string? WorkLocationyCityCode { get; set; }
    /// <summary>
    /// Nota DIAN: Se debe informar los datos de dirección donde el colaborador presta sus labores o servicios personales.
    /// ---LugarTrabajadorDireccion---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public string? WorkplaceAddress { get; set; }
    /// <summary>
    /// Nota DIAN: Se debe informar si el salario es de modalidad integral o no. 
    /// </summary>
    public bool ComprehensiveSalary { get; set; }
    /// <summary>
    /// Nota DIAN: Se debe informar el tipo de contrato laboral. 
    /// </summary>
    public string ContractType { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde al valor del salario básico mensual, antes de realizar cualquier descuento legal. 
    /// </summary>
    public decimal Salary { get; set; }
    /// <summary>
    /// Nota DIAN: Se debe informar el código que el empleador le haya asignado al trabajador para su identificación. Este valor es único y no se debe repetir durante la vigencia de la base de datos.
    /// </summary>
    public string? WorkerCode { get; set; }
    /// <summary>
    /// Correo electrónico del trabajador.
    /// </summary>
    public string? WorkerEmail { get; set; }
    /// <summary>
    /// Identificador del contrato del trabajador.
    /// </summary>
    public int ContractID { get; set; }
    /// <summary>
    /// Identificador del documento que contiene la información del contrato
    /// </summary>
    public int DocNomiContratoID { get; set; }
}
