/*
 * Two kinds of code sit here: row shapes for a sales-order approval view, and static helpers in
 * CEDIUtil that change a document's or line item's workflow state and record a flujodoc history
 * row. The helpers come in two styles. In-memory methods edit tracked entities and add flujodoc
 * rows, and most leave saving to the caller. Direct methods build SQL and run it right away,
 * bypassing the change tracker, so tracked copies can go stale. Both styles rely on WorkFlowHelper
 * to map between the numeric state and the textual estadofludoc code, and on BuildStatusHistory
 * for the JSON list of states already visited.
 */
using Pritetra.WelneDor.CEDI;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;

namespace Pritetra.WelneDor.AprobacionPedidos {
  /// <summary>
  /// One sales order as shown for approval: header data, approval flags, totals and its detail
  /// lines.
  /// </summary>
  public class PedidoVentaAprobaResult {
    public bool sel { get; set; }
    public string estado { get; set; }
    /// <summary>
    /// Numeric state kept next to the textual estado, matching how documento stores both estado and
    /// estadofludoc.
    /// </summary>
    public short Estadoi { get; set; }
    public DateTime? fechafludoc { get; set; }
    public int documentID { get; set; }
    public string tipo { get; set; }
    public string numero { get; set; }
    public int numeroint { get; set; }
    public DateTime fecha { get; set; }
    public DateTime? logfecreo { get; set; }
    /// <summary>
    /// Raw bytes copied from the source row; treat them as opaque and pass them back unchanged.
    /// </summary>
    public byte[] versionfila { get; set; }
    public string terceroID { get; set; }
    public string nombrecompleto { get; set; }
    public decimal vrsubtotal { get; set; }
    public decimal vriva { get; set; }
    public decimal vrtotal { get; set; }
    public string ciudadID { get; set; }
    public string nomvende { get; set; }
    public string nomciu { get; set; }
    public string docrela1ID { get; set; }
    public bool? apropedcomer { get; set; }
    public bool? apropedcarte { get; set; }
    public string observac { get; set; }
    public string observac2 { get; set; }
    public string msjreqaprobcomer { get; set; }
    public bool? autorizaestratecomer { get; set; }
    public string msjautorizaestratecomer { get; set; }
    public string usuautorizaestratecomer { get; set; }
    public DateTime? fechahoraautorizaestratecomer { get; set; }
    public int impresiones { get; set; }
    public string tiponumero { get; set; }
    public bool registseparado { get; set; }
    public string conceptoID { get; set; }
    public string nomconcepto { get; set; }
    public string legaliza1 { get; set; }
    public string bodegaID { get; set; }
    public string nombodega { get; set; }
    public string bodega2ID { get; set; }
    public string nombodega2 { get; set; }
    public string numexterno { get; set; }
    public DateTime? fechapago { get; set; }
    public bool modifidenegada { get; set; }
    /// <summary>
    /// Starts as an empty list, so code can add lines without a null check.
    /// </summary>
    public List<PedidoDetAprob> Itarts { get; set; } = new List<PedidoDetAprob>();
    public int nitarts { get; set; }
    public string msjerror { get; set; }
    public bool terceroinactivo { get; set; }
    public short estadoproceso { get; set; }
  }
  /// <summary>
  /// One detail line of an order; documentID matches the header's documentID.
  /// </summary>
  public class PedidoDetAprob {

    public int id { get; set; }
    public bool sel { get; set; }
    public short tipoit { get; set; }
    public string nomtipoit { get; set; }
    public int documentID { get; set; }
    public string articuloID { get; set; }
    public string articulo { get; set; }
    public string bodegaID { get; set; }
    public string ubicacion { get; set; }
    public int? cajas { get; set; }
    public decimal? undsueltas { get; set; }
    public decimal? peso { get; set; }
    public string presentacion { get; set; }
    public string detalle { get; set; }
    public decimal cantidadpres { get; set; }
    public decimal cantidaddevol { get; set; }
    public decimal vrprecio { get; set; }
    public decimal vrunit { get; set; }
    public decimal vrtotal { get; set; }
    public decimal pdto { get; set; }
    public decimal pdto1 { get; set; }
    public decimal pdto2 { get; set; }
    public decimal pdto3 { get; set; }
    public string Nomlistaprecio { get; set; }
    public decimal? pdtoe { get; set; }
    public bool? especial { get; set; }
    public int orden { get; set; }
    public decimal? cantidadsugerida { get; set; }
    public bool modificado { get; set; }
    public decimal? vrvalor3 { get; set; }
    public string anexo2articulo { get; set; }
    public bool? separado { get; set; }

  }
}
namespace Pritetra.WelneDor.CEDI {
  /// <summary>
  /// Workflow-state helpers over ERPContext. Methods taking a documento entity work on the change
  /// tracker; methods taking an id write straight to the database.
  /// </summary>
  public class CEDIUtil {

    /// <summary>
    /// Builds an unattached flujodoc with date, user, note and optional item. The caller sets the
    /// state fields and adds it to the context.
    /// </summary>
    [Obsolete]
    private static ERP.Entities.flujodoc CreateBaseDocumentFlow(ERP.DAL.Core.ERPContext OC, ERP.Entities.documento doc, DateTime? fecha,
      string usuario, string observac, ERP.Entities.itart itartRela = null) {
      var flujo = new ERP.Entities.flujodoc {
        documento = doc,
      };
      // A missing date becomes the context's current time, so every flow row has a timestamp.
      if(!fecha.HasValue){
        fecha = OC.GetDateTime();
      }
      flujo.fechahora = fecha.Value;
      // An empty user string also falls back to OC.CurrentUser, not only null.
      flujo.usuario = !string.IsNullOrEmpty(usuario) ? usuario : OC.CurrentUser;
      flujo.observac = observac;
      flujo.itart = itartRela;
      return flujo;
    }
    /// <summary>
    /// Adds a flow row for a numeric state. It is only added to OC.flujodoc, so nothing reaches the
    /// database until the caller saves. Any failure is rethrown as ApplicationException with the
    /// original as inner exception.
    /// </summary>
    [Obsolete]
    public static ERP.Entities.flujodoc AddDocumentFlow(ERP.DAL.Core.ERPContext OC, ERP.Entities.documento doc, ERP.Constants.EstadoDocumento estado, DateTime? fecha,
      string usuario, string observac, ERP.Entities.itart itartRela = null) {
      try {
        var flujo = CreateBaseDocumentFlow(OC, doc, fecha, usuario, observac, itartRela);
        flujo.estadoi = (short)estado;
        // The textual estado is filled only for header-level rows. A row tied to an item keeps
        // just estadoi.
        if (itartRela == null) {
          flujo.estado = ERP.Core.WorkFlowHelper.GetEquivalentStateForEstadofludoc(estado);
        }
        OC.flujodoc.Add(flujo);
        return flujo;
      } catch(Exception ex) {
        throw new ApplicationException("Error agregando registro de estado de flujo de documento", ex);
      }
    }
    /// <summary>
    /// Textual-state variant: only estado is set, and estadoi keeps its default 0. Like the other
    /// overload, it adds without saving.
    /// </summary>
    [Obsolete]
    public static ERP.Entities.flujodoc AddDocumentFlow(ERP.DAL.Core.ERPContext OC, ERP.Entities.documento doc, string estadofldoc, DateTime? fecha,
      string usuario, string observac) {
      try {
        var flujo = CreateBaseDocumentFlow(OC, doc, fecha, usuario, observac, null);
        flujo.estado = estadofldoc;
        OC.flujodoc.Add(flujo);
        return flujo;
      } catch (Exception ex) {
        throw new ApplicationException("Error agregando registro de estado de flujo de documento", ex);
      }
    }

    /// <summary>
    /// Runs the INSERT at once with numeric state 0, so estadoi is stored as 0. Returns the
    /// affected-row count boxed as object.
    /// </summary>
    [Obsolete]
    public static object AddDocumentFlowDirectly(ERP.DAL.Core.ERPContext OC, int documentoID, string estadofldoc,
      DateTime? fecha,  string observac) {
      var sql = GetSQLCommandAddDocumentFlow(OC, documentoID,(ERP.Constants.EstadoDocumento)0, estadofldoc,  fecha, observac);
      return OC.Database.ExecuteSqlRaw(sql);
    }

    /// <summary>
    /// Runs the INSERT at once for a numeric state, optionally tied to an item. The textual estado
    /// column gets NULL.
    /// </summary>
    [Obsolete]
    public static int AddDocumentFlowDirectly(ERP.DAL.Core.ERPContext OC, int documentoID, ERP.Constants.EstadoDocumento estado, DateTime? fecha,
      string observac, int? itartID = null) {
      var sql = GetSQLCommandAddDocumentFlow(OC, documentoID, estado, null, fecha, observac, itartID);
      return OC.Database.ExecuteSqlRaw(sql);
    }
    /// <summary>
    /// Builds one INSERT statement with the values written into the text. Example: documentoID 15,
    /// no item, no date, no code, estado 3, observac "a'b", enterprise 2 gives VALUES(15, NULL,
    /// GETDATE(), NULL, 3, 'a''b', SUSER_SNAME(), 2).
    /// </summary>
    [Obsolete]
    private static string GetSQLCommandAddDocumentFlow(ERP.DAL.Core.ERPContext OC, int documentoID, ERP.Constants.EstadoDocumento estado, string estadofldoc, DateTime? fecha,
      string observac, int? itartID = null) {
      var sql = new System.Text.StringBuilder();
      List<object> parameterValues = new List<object>();
      sql.AppendLine(@"INSERT INTO [dbo].[flujodoc]
                                        ([documentID]
                                        ,[itartID]
                                        ,[fechahora]
                                        ,[estado]
                                        ,[estadoi]
                                        ,[observac]
                                        ,[usuario]
                                        ,[empresaID])
                                    VALUES(
                                           ");
      parameterValues.Add(documentoID);
      sql.AppendLine($"{documentoID}");
      // Without an item id the row is header-level and itartID is NULL.
      if(itartID.HasValue){
        parameterValues.Add(itartID);
        sql.AppendLine($",{itartID}");
      }else{
        sql.AppendLine(",NULL");
      }
      // With no date the server clock is used, not the application's OC.GetDateTime.
      if (!fecha.HasValue) {
        sql.AppendLine(",GETDATE()");
      } else {
        parameterValues.Add(fecha);
        // The T in the format is copied literally, giving an ISO-style literal SQL Server reads
        // the same way regardless of language settings; fractions of a second are dropped.
        sql.AppendLine($",'{fecha.Value.ToString("yyyy-MM-ddTHH:mm:ss")}'");
      }
      // Single quotes are doubled so the text stays inside the literal. An empty code is written
      // as NULL, like a null one.
      if(!String.IsNullOrEmpty(estadofldoc)){
        parameterValues.Add(estadofldoc);
        sql.AppendLine($",'{estadofldoc.Replace("'", "''")}'");
      }else{
        sql.AppendLine(",NULL");
      }
      parameterValues.Add(Convert.ToInt32(estado));
      sql.AppendLine($",{Convert.ToInt32(estado)}");//estadoi
      parameterValues.Add(observac);
      // A null observac produces '' (an empty string), not NULL.
      sql.AppendLine($",'{observac?.Replace("'", "''")}'");//observac
      // The user is the database login reported by SQL Server, unlike the in-memory path, which
      // uses the given user or OC.CurrentUser.
      sql.AppendLine($",SUSER_SNAME()");//usuario
      parameterValues.Add(OC.CurrentTransactionEnterpriseID);
      sql.AppendLine($",{OC.CurrentTransactionEnterpriseID}");//empresaID
      sql.AppendLine(")");

      return sql.ToString();
    }
    /// <summary>
    /// Keeps a JSON array of states without duplicates. Examples: null plus 5 gives "[5]"; "[1,3]"
    /// plus 5 gives "[1,3,5]"; "[1,3]" plus 3 returns the input string unchanged.
    /// </summary>
    [Obsolete]
    public static string BuildStatusHistory(ERP.Constants.EstadoDocumento newState, string historicalStateField) {
      List<short> history = new List<short>();
      if (!string.IsNullOrEmpty(historicalStateField)) {
        history = Newtonsoft.Json.JsonConvert.DeserializeObject<List<short>>(historicalStateField);
      }
      if (!history.Contains((short)newState)) {
        history.Add((short)newState);
        historicalStateField = Newtonsoft.Json.JsonConvert.SerializeObject(history);
      }
      return historicalStateField;
    }

    /// <summary>
    /// Updates a tracked document's state, its mapped code, date and history, and adds a flow row,
    /// without saving. If the state is unchanged it returns true at once and adds no flow row. It
    /// always returns true.
    /// </summary>
    [Obsolete("Use en cambio el método ERP.Core.WorkFlowHelper.ChangeStatusDocument")]
    public static bool CambiarEstadoDocumento(ERP.DAL.Core.ERPContext OC, ERP.Entities.documento doc, ERP.Constants.EstadoDocumento estado, string observac,
      DateTime? fechahora = null, string usuario = null) {
      if(doc.estado == (short)estado) { return true; }
      doc.estado = (short)estado;
      doc.estadofludoc = ERP.Core.WorkFlowHelper.GetEquivalentStateForEstadofludoc(estado);
      // Surtido only ever sets separacionconfirmada; no path here clears it.
      if (estado == ERP.Constants.EstadoDocumento.Surtido) {
        doc.separacionconfirmada = true;
      }
      doc.fechaestado = fechahora ?? OC.GetDateTime();
      doc.estadohistorico = CEDIUtil.BuildStatusHistory(estado, doc.estadohistorico);
      // The flow row gets the same timestamp just stored in fechaestado.
      CEDIUtil.AddDocumentFlow(OC, doc, estado, doc.fechaestado, usuario, observac);
      return true;
    }

    /// <summary>
    /// Writes one SQL batch: UPDATE the document, INSERT its flow row, then for each item UPDATE
    /// the item and INSERT an item flow row. The batch runs in a single ExecuteSqlRaw call, which
    /// returns the count it gets from the database. Tracked entities are not refreshed.
    /// </summary>
    [Obsolete]
    public static int CambiarEstadoDocumentoDirectamente(ERP.DAL.Core.ERPContext OC, int documentoID, ERP.Constants.EstadoDocumento estado, string observac) {
      var sql = new System.Text.StringBuilder();
      // NOTA: El registro de el flujo para el detalle solo se guarda en el detalle y no para la cabecera
      // por solicitud del 10-07-2018, ya que genera mucho registro de flujo
      // porque cuando se trata de kit o un documento muy grande se generan muchos registros de flujo en doble.
      // Por este motivo se puso esta variable para registrar o no el flujo del cab en los itarts
      var registrarFlujoEnItarts = true;
      // NOTA: Traer antes lo que corresponde al estado historico y un formato de fecha compatible con sql server evita la necesidad que para la actualizacion se refresque la entidad documento
      var entidades = OC.documento
        .Where(d => d.id == documentoID)
        .Select(d => new { d.id, d.estadohistorico }).Single();
      // The history and the date are computed in C# first, so the UPDATE can set literal values.
      string historialestado = CEDIUtil.BuildStatusHistory(estado, entidades.estadohistorico);
      var em = ERP.Core.WorkFlowHelper.GetEquivalentStateForEstadofludoc(estado);
      var fec = OC.GetDateTime();
      if (estado == ERP.Constants.EstadoDocumento.Surtido) {
        sql.AppendLine($"UPDATE dbo.documento SET estado={(short)estado}, estadofludoc='{em}', fechaestado='{fec.ToString("yyyy-MM-ddTHH:mm:ss")}', estadohistorico='{historialestado}',  separacionconfirmada=1 WHERE id = {documentoID};");
      } else {
        sql.AppendLine($"UPDATE dbo.documento SET estado={(short)estado}, estadofludoc='{em}', fechaestado='{fec.ToString("yyyy-MM-ddTHH:mm:ss")}', estadohistorico='{historialestado}' WHERE id = {documentoID};");
      }
      var sqlDF = GetSQLCommandAddDocumentFlow(OC, documentoID, estado, null, fec, observac);
      sql.AppendLine(sqlDF);
      // Only the item ids are needed to write one UPDATE and one flow INSERT per item.
      var itartStore = OC.itart.Where(it => it.documentID == documentoID)
        .Select(it => new { it.id, it.estadohistorico }).ToList();
      foreach (var it in itartStore) {
        // Items get the server's GETDATE, while the header and flow rows use fec from
        // OC.GetDateTime. Item estadohistorico is not changed here.
        sql.AppendLine($"UPDATE dbo.itart SET estado={(short)estado}, fechaestado=GETDATE() WHERE id = {it.id};");
        if (registrarFlujoEnItarts) {
          var sqlDFit = GetSQLCommandAddDocumentFlow(OC, documentoID, estado, null, fec, observac, it.id);
          sql.AppendLine(sqlDFit);
        }
      }
      return OC.Database.ExecuteSqlRaw(sql.ToString());
    }
    /// <summary>
    /// Item version of the tracked state change. It returns early when the state is equal, and the
    /// flow row is linked to both the document and the item, so only estadoi is set on it.
    /// </summary>
    [Obsolete("Use en cambio el método ERP.Core.WorkFlowHelper.ChangeStatusItart")]
    public static bool CambiarEstadoItart(ERP.DAL.Core.ERPContext OC, ERP.Entities.documento doc, ERP.Entities.itart it, ERP.Constants.EstadoDocumento estado, string observac,
      DateTime? fechahora = null, string usuario = null) {
      if (it.estado == (short)estado) { return true; }
      it.estado = (short)estado;
      it.fechaestado = fechahora ?? OC.GetDateTime();
      it.estadohistorico = CEDIUtil.BuildStatusHistory(estado, it.estadohistorico);
      CEDIUtil.AddDocumentFlow(OC, doc, estado, it.fechaestado, usuario, observac, it);
      return true;
    }
    /// <summary>
    /// For each kit parent (tipoit 1), it collects the lines whose ordenpadre equals the parent's
    /// orden and sets the parent to the state WorkFlowHelper computes from the document and those
    /// children. Changes stay unsaved, and the method always returns true.
    /// </summary>
    [Obsolete("Use en cambio el método ERP.Core.WorkFlowHelper.SincronizarEstadoItartsKit")]
    public static bool SincronizarEstadoItartsKit(ERP.DAL.Core.ERPContext OC, ERP.Entities.documento doc, DateTime fechahora) {
      foreach (var it in doc.itarts) {
        if (it.tipoit == 1) {
          // A null ordenpadre counts as 0, so a parent whose orden is 0 would also collect lines
          // that have no parent.
          var hijos = doc.itarts.Where(t => t.ordenpadre.GetValueOrDefault() == it.orden).ToList();
          var estadoKit = ERP.Core.WorkFlowHelper.GetMinimiunStatusForDocumentInSalesOrderApprovalFlow(doc, hijos);
          // The current application user is recorded rather than a caller-supplied one.
          CEDIUtil.CambiarEstadoItart(OC, doc, it, estadoKit, null, fechahora, ERPApplication.Current.CurrentUser);

        }
      }
      return true;
    }


    /// <summary>
    /// Adds a flow row from a textual code, with estadoi mapped from that code. No observation is
    /// set, and the row is not saved.
    /// </summary>
    public static ERP.Entities.flujodoc AgregarRegistroFlujoDoc(ERP.DAL.Core.ERPContext OC, ERP.Entities.documento doc, string estadofldoc, DateTime? fecha, string usuario) {
      ERP.Entities.flujodoc flujo = new ERP.Entities.flujodoc();
      try {
        flujo.documento = doc;
        flujo.estado = estadofldoc;
        flujo.estadoi = (short)ERP.Core.WorkFlowHelper.GetEquivalentStateForTheOldState(estadofldoc);
        fecha = fecha ?? OC.GetDateTime();
        flujo.fechahora = fecha.Value;
        flujo.usuario = !string.IsNullOrEmpty(usuario) ? usuario : OC.CurrentUser;
        OC.flujodoc.Add(flujo);
      } catch (Exception ex) {
        throw new ApplicationException("Error agregando registro de estado de flujo de documento", ex);
      }
      return flujo;
    }
    /// <summary>
    /// Like AgregarRegistroFlujoDoc but links by documentID and calls SaveChanges right away, which
    /// also saves every other pending change in OC.
    /// </summary>
    static void RegistrarFlujoDoc(ERP.DAL.Core.ERPContext OC, ERP.Entities.documento doc, string estadofldoc, DateTime? fecha,
        string usuario, string observac = null) {
      try {
        var flujo = new ERP.Entities.flujodoc();
        flujo.documentID = doc.id;
        flujo.estado = estadofldoc;
        flujo.estadoi = (short)ERP.Core.WorkFlowHelper.GetEquivalentStateForTheOldState(estadofldoc);
        fecha = fecha ?? OC.GetDateTime();
        flujo.fechahora = fecha.Value;
        flujo.usuario = !string.IsNullOrEmpty(usuario) ? usuario : OC.CurrentUser;
        flujo.observac = observac;
        OC.flujodoc.Add(flujo);
        OC.SaveChanges();
      } catch (Exception ex) {
        throw new ApplicationException("Error registrando estado de flujo de documento", ex);
      }
    }

    /// <summary>
    /// Updates the document with a parameterized statement ({0} is the id, {1} the code, {2} one
    /// date used for both date columns, {3} the mapped numeric state). Then it syncs the tracked
    /// entity and saves a flow row. Returns the affected-row count; 0 skips both follow-up steps.
    /// </summary>
    [Obsolete("Use en cambio el método ERP.Core.WorkFlowHelper.ChangeStatusDocumentDirectly")]
    public static int CambiarEstadoFludoc(ERP.DAL.Core.ERPContext OC, int docId, string estadofldoc, bool refreshdocStore = true,
      string observac = null, DateTime? fechahora = null, string usuario = null) {
        DateTime fecha = fechahora ?? OC.GetDateTime();
        int regAfectados = 0;
        // Se debe actualizar tambien el estado comun
        var estado = (int)ERP.Core.WorkFlowHelper.GetEquivalentStateForTheOldState(estadofldoc);
      if (estadofldoc == ERP.Constants.EstadosFludoc.SeparacionConfirmada.Codigo) {
        regAfectados = OC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET estadofludoc={1}, fechafludoc={2}, estado={3}, fechaestado={2}, separacionconfirmada=1 WHERE id = {0} ",
          docId, estadofldoc, fecha, estado);
      } else {
        regAfectados = OC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET estadofludoc={1}, fechafludoc={2}, estado={3}, fechaestado={2} WHERE id = {0} ",
          docId, estadofldoc, fecha, estado);
      }
      if (regAfectados > 0) {
        // Find returns the tracked instance if one exists, and otherwise loads the row just
        // updated.
        var doc = OC.documento.Find(docId);
        var entry = OC.Entry(doc);
        if (refreshdocStore) {
          entry.Reload();
        } else {
          // Marcar al registro como si fuera un "registro abierto" recientemente sin modificacion aun
          // De esta forma no se tiene en cuenta para el update de los registros modificados de la bd y utiliza
          // Asi se actualice el estado de flujo de este registro correctamente, y ademas no permite refrescar la entidad para
          // cargar el nuevo registro actualizado de BD
          var dbValues = entry.GetDatabaseValues();
          entry.OriginalValues.SetValues(dbValues);
          // This list must match the columns in the UPDATEs above. A column added there but not
          // here stays stale in memory.
          foreach (var prop in new[] { "estadofludoc", "fechafludoc", "estado", "fechaestado", "separacionconfirmada" }) {
            entry.Property(prop).CurrentValue = dbValues[prop];
          }
        }
        // An empty code still runs the UPDATE but records no flow row. RegistrarFlujoDoc's
        // SaveChanges also saves any other pending edits, including those on this document.
        if (doc != null && !string.IsNullOrEmpty(estadofldoc)) {
          RegistrarFlujoDoc(OC, doc, estadofldoc, fecha, usuario, observac);
        }
      }
      return regAfectados;
    }
    /// <summary>
    /// Sets the code, mapped numeric state, separation flag and fechafludoc on a tracked document,
    /// then adds an unsaved flow row. Unlike CambiarEstadoDocumento, it leaves fechaestado and
    /// estadohistorico alone. Returns null when the code is empty.
    /// </summary>
    [Obsolete("Use en cambio el método ERP.Core.WorkFlowHelper.ChangeStatusDocument")]
    public static  ERP.Entities.flujodoc CambiarEstadoFludocEnMemoria(ERP.DAL.Core.ERPContext OC, ERP.Entities.documento doc, string estadofldoc,
      DateTime? fechahora = null, string usuario = null
      ) {
      doc.estadofludoc = estadofldoc;
      // Se debe actualizar tambien el estado comun
      doc.estado = (short) ERP.Core.WorkFlowHelper.GetEquivalentStateForTheOldState(estadofldoc);
      if (estadofldoc == ERP.Constants.EstadosFludoc.SeparacionConfirmada.Codigo) {
        doc.separacionconfirmada = true;
      }
      doc.fechafludoc = fechahora ?? OC.GetDateTime();
      ERP.Entities.flujodoc flujo = null;
      if (doc != null && !string.IsNullOrEmpty(estadofldoc)) {
        flujo = AgregarRegistroFlujoDoc(OC, doc, estadofldoc, doc.fechafludoc, usuario);
      }
      return flujo;
    }

    /// <summary>
    /// Returns the newest flow code that differs from the document's current estadofludoc, or null
    /// if none exists. Example: rows A, B, C with current C return B; rows A, C, A with current A
    /// return C.
    /// </summary>
    [Obsolete]//Deprecated
    public static string EstadofludocAnterior(ERP.DAL.Core.ERPContext OC, ERP.Entities.documento doc) {
      string ret = null;
      try {
        ret = OC.flujodoc.Where(fl => fl.documentID == doc.id && fl.estado != fl.documento.estadofludoc)
          .OrderByDescending(fl => fl.fechahora).Select(fl => fl.estado).FirstOrDefault();
      } catch (Exception ex) {
        throw new ApplicationException("Error devolviendo estado de flujo anterior del documento", ex);
      }
      return ret;
    }

  }

  
}
