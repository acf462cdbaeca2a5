/*
 * Supplies the data that mobile devices synchronize from the ERP database. Each public method
 * reads one catalog or data set through the injected ERPContext and returns it as entities, mostly
 * from ERP.Entities.Mobile. Most methods have the same shape: they wrap their arguments in
 * SqlParameter objects, run a dbo.sp_sync_* stored procedure with FromSqlRaw, and call ToList, so
 * the query runs during the call and not later. A few methods do more than read. GetTipodoc raises
 * document counters and writes them back, GetLogoempresa reshapes a single row, GetEmpresa filters
 * rows in memory, and the two confirmation methods update tracking tables. The class keeps no
 * state of its own apart from the context and the unit of work built from it.
 */
using AutoMapper;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using ERP.Entities;
using System.Data;
using System.Text.Json;
using System;
using ERP.Entities.Mobile;
using ERP.Entities.Results;

namespace ERP.Services.Base
{
    /// <summary>
    /// Exposes one read method per synchronized table or report. All of them run through the same
    /// ERPContext, so they share its connection and its change tracker for as long as the instance
    /// lives.
    /// </summary>
    public class DataSyncServices
    {
        /// <summary>
        /// The context that every method queries. It is supplied from outside, and this class never
        /// disposes it, so its lifetime belongs to whoever created the service.
        /// </summary>
        private ERPContext OC;
        /// <summary>
        /// Built once in the constructor from the same context that OC holds.
        /// </summary>
        private UnitOfWorkEF UOW;

        /// <summary>
        /// Keeps the given context and builds the unit of work from it. Each instance is therefore
        /// bound to exactly one context, and with it to one database connection.
        /// </summary>
        public DataSyncServices(ERPContext OC)
        {
            this.OC = OC;
            UOW = UnitOfWorkEFFactory.Create(OC);
        }



        /// <summary>
        /// PDA - OBTENER PDA 
        /// </summary>
        /// <returns></returns>
        public List<Entities.Mobile.pda> GetPda(string codpda)
        {
            // This LINQ filter is translated to SQL, so only the pda rows whose codigo equals
            // codpda are fetched. An unknown code returns an empty list rather than null.
            var listaPda = OC.pda.Where(t => t.codigo == codpda).ToList();
            // A new AutoMapper configuration is built on each call and used only here. It maps the
            // database pda type onto the mobile pda type by matching property names.
            var config = new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<ERP.Entities.pda, ERP.Entities.Mobile.pda>();
            });
            var mapper = config.CreateMapper();
            // Maps the whole list in one call. The result keeps the order and count of the fetched
            // rows, and zero rows give an empty mobile list.
            return mapper.Map<List<ERP.Entities.Mobile.pda>>(listaPda);
        }

        /// <summary>
        /// DEVOLCAUSAL - OBTENER TODO DEVOLUCIÓN 
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.devolcausal> GetDevolcausal(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // This is the parameter pattern that most methods below repeat. The bool and the int
            // are passed to the procedure unchanged as @obtenerdatosiniciales and
            // @ultima_version_sincro. The procedure alone decides which rows they select.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            // An output parameter carries no value from which ADO.NET could infer a type, so
            // SqlDbType.BigInt is set explicitly. Without Direction = Output, the "out" keyword in
            // the SQL text would not match how the parameter is bound.
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            // The EXEC arguments are positional, so their order must match the order the procedure
            // declares. Each @name in the text is resolved against the SqlParameter with the same
            // name. ToList runs the procedure once and reads every returned row.
            return OC.Set<Entities.Mobile.devolcausal>().FromSqlRaw("dbo.sp_sync_devolcausal @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// LOGOEMPRESA  - OBTENER LOGO DE LA EMPRESA
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.logoempresa> GetLogoempresa(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Uses the same three-parameter pattern as GetDevolcausal, but the rows come back as
            // the database type and are reshaped below.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            // Reads into Entities.logoempresa, the non-mobile type, because the logo column is
            // turned into a different form before it is sent to the device.
            List<Entities.logoempresa> logoempresaTemp = OC.Set<Entities.logoempresa>().FromSqlRaw("dbo.sp_sync_logoempresa @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
            List<Entities.Mobile.logoempresa> logoempresa = new List<Entities.Mobile.logoempresa>();
            if (logoempresaTemp != null)
            {
                // Only the first row is used, so the result holds zero or one element, whatever
                // number of rows the procedure returns.
                var logoempresaTemp0 = logoempresaTemp.FirstOrDefault();
                if (logoempresaTemp0 != null)
                {
                    // Copies id and empresaID directly. The logo value is passed through
                    // System.Text.Json, so the mobile entity carries its JSON text form and not
                    // the original value.
                    logoempresa.Add(new Entities.Mobile.logoempresa()
                    {
                        id = logoempresaTemp0.id,
                        logo = JsonSerializer.Serialize(logoempresaTemp0.logo),
                        empresaID = logoempresaTemp0.empresaID,
                    });
                }
            }
            // The list is empty when the procedure returned no rows.
            return logoempresa;
        }

        /// <summary>
        /// EMPRESA  - OBTENER LA EMPRESA
        /// </summary>
        /// <returns></returns>
        public Entities.Mobile.empresa GetEmpresa(int empresaID)
        {

            // EF Core cannot add SQL filters on top of a stored procedure call, so AsEnumerable
            // moves the Where onto the client. Every row from the procedure is read, then filtered
            // in memory. Single then throws when no row, or more than one row, has the requested
            // id. For example, rows with ids 1, 2 and 3 and empresaID 2 return the second row,
            // while empresaID 4 throws InvalidOperationException.
            return OC.Set<Entities.Mobile.empresa>()
                .FromSqlRaw("dbo.sp_sync_empresa")
                .AsEnumerable()
                .Where(emp => emp.id == empresaID)
                .Single();
        }

        /// <summary>
        /// Catalogo PARAMETROS - OBTENER PARAMETROS
        /// </summary>
        /// <returns></returns>
        public List<Entities.Mobile.paramconfig> GetParamconfig(string codpda)
        {

            // Plain SELECT with no WHERE clause, so every row of dbo.paramconfig is returned. The
            // entity type has to match the table's columns for materialization to succeed.
            return OC.Set<Entities.Mobile.paramconfig>().FromSqlRaw("SELECT * FROM dbo.paramconfig").ToList();

        }

        /// <summary>
        /// TIPODOCUMENTO - OBTENER TIPO DOCUMENTOS
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.tipodoc> GetTipodoc(string codpda)
        {
            // The document types come from a stored procedure filtered by device code. Each one is
            // then checked against the documents recently saved on the server.
            var pcodpda = new SqlParameter("codpda", codpda);
            // The list is fully materialized before the loop, so the SQL statements inside the
            // loop run on their own rather than while a reader is still open.
            List<Entities.Mobile.tipodoc> tipodocs = OC.Set<Entities.Mobile.tipodoc>().FromSqlRaw("dbo.sp_sync_tipodoc @codpda", pcodpda).ToList();
            // Each document type costs one scalar query, plus one update when its counter is
            // behind.
            foreach (var documento in tipodocs)
            {
                // A null codigo is sent as DBNull. The comparison tipo=NULL matches no rows, so
                // the query returns 0 for that entry.
                var ptipo = new SqlParameter("tipo", (object)documento.codigo ?? DBNull.Value);
                // Takes the highest document number of this type dated within the last six months
                // of the server's clock, cast to decimal(10,0). ISNULL turns the empty case into
                // 0. Documents older than six months are ignored, even if their numbers are
                // higher.
                decimal consdocExist = OC.ExecuteDbCommandScalar<decimal>("SELECT ISNULL(CAST(MAX(numero) as decimal(10,0)),0) as numero FROM dbo.documento WHERE tipo=@tipo AND fecha>=DATEADD(mm,-6,GETDATE()) ", ptipo); ;
                // A counter equal to the highest used number also counts as behind, because the
                // next document would reuse that number. For example, consec 120 with a maximum of
                // 125 becomes 126. Consec 130 against 125 stays unchanged, and consec 0 with no
                // recent documents becomes 1.
                if (documento.consec <= consdocExist)
                {
                    // The new value is set on the returned object, so the caller receives the
                    // corrected counter even without reading it again.
                    documento.consec = consdocExist + 1;
                    // The {0} and {1} placeholders are sent as database parameters, not spliced
                    // into the text. Placeholder {0} is codigo and {1} is consec, so their order
                    // in the SQL differs from the argument list. The update runs at once and does
                    // not wait for SaveChanges.
                    this.OC.Database.ExecuteSqlRaw("Update dbo.tipodoc SET consec={1} WHERE codigo={0}", documento.codigo, documento.consec);
                }
            }
            // The same objects that came from the procedure, with counters adjusted in place where
            // needed.
            return tipodocs;
        }

        /// <summary>
        /// DPTO - OBTENER DEPARTAMENTOS
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.dpto> GetDpto(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Department rows. Same three-parameter call as GetDevolcausal, with nothing done to
            // the rows afterwards.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.dpto>().FromSqlRaw("dbo.sp_sync_dpto @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// CIUDAD - OBTENER CIUDADES
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.ciudad> GetCiudad(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // City rows, fetched with the same incremental parameters. The procedure decides which
            // rows are returned in each mode.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.ciudad>().FromSqlRaw("dbo.sp_sync_ciudad @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }
        /// <summary>
        /// BARRIO - OBTENER BARRIOS
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.barrio> GetBarrio(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Neighbourhood rows, read the same way as cities and departments.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.barrio>().FromSqlRaw("dbo.sp_sync_barrio @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// LINEA -OBTENER LINEAS
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.linea> GetLinea(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Product line rows. The call and parameters are identical to the other simple
            // catalogs.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.linea>().FromSqlRaw("dbo.sp_sync_linea @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// MARCA - OBTENER MARCA
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.marca> GetMarca(bool obtenerdatosiniciales, int ultima_version_sincro, string codpda)
        {
            // Brand rows. This procedure takes a fourth argument, the device code.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            var pcod_pda = new SqlParameter("codpda", codpda);
            // @codpda comes after the output argument, so the procedure must declare the device
            // code as its fourth parameter for this positional call to bind correctly.
            return OC.Set<Entities.Mobile.marca>().FromSqlRaw("dbo.sp_sync_marca @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out, @codpda", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual, pcod_pda).ToList();
        }

        /// <summary>
        /// GRUPO - OBTENER GRUPO
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.grupo> GetGrupo(bool obtenerdatosiniciales, int ultima_version_sincro, string codpda)
        {
            // Group rows, with the device code as an extra argument, like GetMarca.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            var pcod_pda = new SqlParameter("codpda", codpda);
            // Same positional layout as the brand call: the three incremental arguments first,
            // then @codpda.
            return OC.Set<Entities.Mobile.grupo>().FromSqlRaw("dbo.sp_sync_grupo @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out,@codpda", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual, pcod_pda).ToList();
        }

        /// <summary>
        /// CCOSTO - OBTENER CCOSTO
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.ccosto> GetCcosto(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Cost-centre rows. The three-argument call has no device filter.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.ccosto>().FromSqlRaw("dbo.sp_sync_ccosto @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }
        /// <summary>
        /// codbar - OBTENER codbar
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.codbar> GetCodbar(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Barcode rows, fetched with the shared incremental parameters.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.codbar>().FromSqlRaw("dbo.sp_sync_codbar @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }
        /// <summary>
        /// BODEGA - OBTENER BODEGA
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.bodega> GetBodega(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Warehouse rows, read with the same pattern and no device code.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.bodega>().FromSqlRaw("dbo.sp_sync_bodega @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// PRESENTACIÓN - OBTENER PRESENTACIÓN
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.presentacion> GetPresentacion(bool obtenerdatosiniciales, int ultima_version_sincro, string codpda)
        {
            // Presentation rows. The device code is passed as the fourth positional argument.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            var pcod_pda = new SqlParameter("codpda", codpda);
            return OC.Set<Entities.Mobile.presentacion>().FromSqlRaw("dbo.sp_sync_presentacion @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out,@codpda", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual, pcod_pda).ToList();
        }

        /// <summary>
        /// ARTICULOBASE - OBTENER ARTICULOBASE
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.articulobase> GetArticulobase(bool obtenerdatosiniciales, int ultima_version_sincro, string codpda)
        {
            // Item base rows. Only the three incremental arguments are sent to this procedure.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            // The procedure name is in square brackets, which SQL Server reads as the same
            // identifier as the bare name.
            return OC.Set<Entities.Mobile.articulobase>().FromSqlRaw("dbo.[sp_sync_articulobase] @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// ARTICULO - OBTENER ARTICULO
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.articulo> GetArticulo(bool obtenerdatosiniciales, int ultima_version_sincro, string codpda)
        {
            // Item rows. The device code goes to the procedure after the output argument.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            var pcod_pda = new SqlParameter("codpda", codpda);
            return OC.Set<Entities.Mobile.articulo>().FromSqlRaw("dbo.sp_sync_articulo @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out,@codpda", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual, pcod_pda).ToList();
        }

        /// <summary>
        /// ARTICULOTIPORELACION - OBTENER ARTICULOTIPORELACION
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.articulotiporelacion> GetArticulotiporelacion(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Item relation type rows. This is a three-argument call with no device code.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.articulotiporelacion>().FromSqlRaw("dbo.sp_sync_articulotiporelacion @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// ARTICULORELACION - OBTENER ARTICULORELACION
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.articulorelacion> GetArticulorelacion(bool obtenerdatosiniciales, int ultima_version_sincro, string codpda)
        {
            // Item relation rows. The device code is added as the fourth parameter.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            var pcod_pda = new SqlParameter("codpda", codpda);

            // As in the other four-argument calls, @codpda must follow the output parameter
            // because binding is by position.
            return OC.Set<Entities.Mobile.articulorelacion>().FromSqlRaw("dbo.sp_sync_articulorelacion @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out,@codpda", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual, pcod_pda).ToList();
        }

        /// <summary>
        /// ARTKIT - OBTENER ARTKIT
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.artkit> GetArtkit(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Kit rows, read with the shared incremental parameters.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.artkit>().FromSqlRaw("dbo.sp_sync_artkit @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// ARTTAG - OBTENER ARTTAG
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.arttag> GetArttag(bool obtenerdatosiniciales, int ultima_version_sincro, string codpda)
        {
            // Tag rows. This procedure takes no output parameter, so only three values are bound.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pcod_pda = new SqlParameter("codpda", codpda);

            // Argument order is @obtenerdatosiniciales, @ultima_version_sincro, @codpda. Here the
            // device code is the third positional argument, not the fourth.
            return OC.Set<Entities.Mobile.arttag>().FromSqlRaw("dbo.[sp_sync_arttag] @obtenerdatosiniciales,@ultima_version_sincro,@codpda", pobtenerdatosiniciales, pultima_version_sincro, pcod_pda).ToList();
        }

        /// <summary>
        /// ARTICULOARTTAG - OBTENER ARTICULOARTTAG
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.articuloarttag> GetArticuloarttag(bool obtenerdatosiniciales, int ultima_version_sincro, string codpda)
        {
            // Item-to-tag rows, with the same three-argument signature as GetArttag.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pcod_pda = new SqlParameter("codpda", codpda);

            // Without an output parameter, this call only reads the returned rows.
            return OC.Set<Entities.Mobile.articuloarttag>().FromSqlRaw("dbo.[sp_sync_articuloarttag] @obtenerdatosiniciales,@ultima_version_sincro,@codpda", pobtenerdatosiniciales, pultima_version_sincro, pcod_pda).ToList();
        }

        /// <summary>
        /// SEGUIMIENTOIMAGEN - OBTENER SEGUIMIENTOIMAGEN
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.seguimientoimagen> GetSeguimientoimagen(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Image tracking rows, fetched with the standard three-parameter call.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.seguimientoimagen>().FromSqlRaw("dbo.sp_sync_seguimientoimagen @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// LISTPRECIO - OBTENER LISTPRECIO
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.listprecio> GetListprecio(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Price list header rows, read with the incremental parameters and no device code.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.listprecio>().FromSqlRaw("dbo.[sp_sync_listprecio] @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// PRECIO - OBTENER PRECIO
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.precio> GetPrecio(bool obtenerdatosiniciales, int ultima_version_sincro, string codpda)
        {
            // Price rows. The device code is passed so the procedure can choose rows per device.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            var pcodpda = new SqlParameter("codpda", codpda);
            // Four positional arguments, with @codpda last.
            return OC.Set<Entities.Mobile.precio>().FromSqlRaw("dbo.sp_sync_precio @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out,@codpda", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual, pcodpda).ToList();
        }

        /// <summary>
        /// GRUPOPROMO - OBTENER GRUPOPROMO
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.grupopromo> GetGrupopromo(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Promotion group rows, read with the standard three-parameter call.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.grupopromo>().FromSqlRaw("dbo.sp_sync_grupopromo @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// PROMOCION - OBTENER PROMOCION
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.promocion> GetPromocion(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Promotion rows, using the same parameters as the promotion groups.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.promocion>().FromSqlRaw("dbo.sp_sync_promocion @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// CONDICIONPROMO - OBTENER CONDICIONPROMO
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.condicionpromo> GetCondicionpromo(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Promotion condition rows, same call pattern.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.condicionpromo>().FromSqlRaw("dbo.sp_sync_condicionpromo @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// ARTSPROMO - OBTENER ARTSPROMO
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.artspromo> GetArtspromo(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Rows linking items to promotions, same call pattern.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.artspromo>().FromSqlRaw("dbo.sp_sync_artspromo @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// ZONA - OBTENER ZONA
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.zona> GetZona(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Zone rows, read with the incremental parameters.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.zona>().FromSqlRaw("dbo.sp_sync_zona @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// CONDIPAGO - OBTENER CONDIPAGO
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.condipago> GetCondipago(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Payment terms rows, same three-parameter call.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.condipago>().FromSqlRaw("dbo.sp_sync_condipago @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// TERCERO - OBTENER TERCERO
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.tercero> GetTercero(bool obtenerdatosiniciales, int ultima_version_sincro, string codpda)
        {
            // Third-party rows. The device code is passed after the output parameter.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            var pcod_pda = new SqlParameter("codpda", codpda);
            return OC.Set<Entities.Mobile.tercero>().FromSqlRaw("dbo.sp_sync_tercero @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out, @codpda", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual, pcod_pda).ToList();
        }

        /// <summary>
        /// CLIENTE - OBTENER CLIENTE
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.cliente> GetCliente(bool obtenerdatosiniciales, int ultima_version_sincro, string codpda)
        {
            // Customer rows. The same four-argument layout as GetTercero, with a bracketed
            // procedure name.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            var pcod_pda = new SqlParameter("codpda", codpda);
            return OC.Set<Entities.Mobile.cliente>().FromSqlRaw("dbo.[sp_sync_cliente] @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out, @codpda", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual, pcod_pda).ToList();
        }

        /// <summary>
        /// GRUPOTER - OBTENER GRUPOTER
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.grupoter> GetGrupoTer(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Third-party group rows. This procedure takes only the two incremental inputs: no
            // output parameter and no device code.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            // Exactly two positional arguments are sent.
            return OC.Set<Entities.Mobile.grupoter>().FromSqlRaw("dbo.[sp_sync_grupoter] @obtenerdatosiniciales,@ultima_version_sincro", pobtenerdatosiniciales, pultima_version_sincro).ToList();
        }

        /// <summary>
        /// TERGRUPO - OBTENER TERGRUPO
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.tergrupo> GetTergrupo(bool obtenerdatosiniciales, int ultima_version_sincro, string codpda)
        {
            // Rows linking third parties to groups. The device code is the fourth argument.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            var pcod_pda = new SqlParameter("codpda", codpda);
            return OC.Set<Entities.Mobile.tergrupo>().FromSqlRaw("dbo.sp_sync_tergrupo @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out, @codpda", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual, pcod_pda).ToList();
        }

        /// <summary>
        /// RUTAVEN - OBTENER RUTAVEN
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.rutaven> GetRutaven(bool obtenerdatosiniciales, int ultima_version_sincro, string vendedorID)
        {
            // Route rows. The fourth argument is a seller identifier rather than a device code.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            // The seller identifier is passed as a string parameter. A null value here would leave
            // the parameter without a value when the procedure runs.
            var pvendedorID = new SqlParameter("vendedorID", vendedorID);
            return OC.Set<Entities.Mobile.rutaven>().FromSqlRaw("dbo.sp_sync_rutaven @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out, @vendedorID", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual, pvendedorID).ToList();
        }

        /// <summary>
        /// RUTAVENDET - OBTENER RUTAVENDET
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.rutavendet> GetRutavendet(bool obtenerdatosiniciales, int ultima_version_sincro, string vendedorID)
        {
            // Route detail rows, filtered by the same seller argument as GetRutaven.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            var pvendedorID = new SqlParameter("vendedorID", vendedorID);
            return OC.Set<Entities.Mobile.rutavendet>().FromSqlRaw("dbo.sp_sync_rutavendet @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out, @vendedorID", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual, pvendedorID).ToList();
        }

        /// <summary>
        /// RUTAVENPROGRAMACIONDIA - OBTENDRA RUTAVENPROGRAMACIONDIA
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.rutavenprogramaciondia> GetRutavenProgramacionDia(
            string vendedorID,
            string fechaInicio,
            string fechaFin)
        {
            // The three values go to the procedure as string parameters, so converting the two
            // dates from text happens on the server.
            var pvendedorID = new SqlParameter("vendedorID", vendedorID);
            var pfechaInicio = new SqlParameter("fechaInicio", fechaInicio);
            var pfechaFin = new SqlParameter("fechaFin", fechaFin);
            // Reads the day-by-day route schedule for one seller between two dates. This is not an
            // incremental call: no version or first-load flag is sent.
            return OC.Set<Entities.Mobile.rutavenprogramaciondia>()
                .FromSqlRaw("dbo.sp_sync_rutavenprogramaciondia @vendedorID, @fechaInicio, @fechaFin", pvendedorID, pfechaInicio, pfechaFin).ToList();
        }

        /// <summary>
        /// FPAGO - OBTENER FPAGO
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.fpago> GetFpago(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Payment method rows, read with the standard three-parameter call.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.fpago>().FromSqlRaw("dbo.sp_sync_fpago @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// FPAGOV2 - OBTENER FPAGO V2
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.fpago> GetFpagoV2(bool obtenerdatosiniciales, int ultima_version_sincro, string codpda)
        {
            // Returns the same fpago entity type as GetFpago, but from a different procedure. That
            // procedure takes the device code and no output parameter.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pcodpda = new SqlParameter("codpda", codpda);
            // Three positional arguments, with @codpda third.
            return OC.Set<Entities.Mobile.fpago>().FromSqlRaw("dbo.sp_sync_fpagov2 @obtenerdatosiniciales,@ultima_version_sincro,@codpda", pobtenerdatosiniciales, pultima_version_sincro, pcodpda).ToList();
        }

        /// <summary>
        /// TARETE - OBTENER TARETE
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.tarete> GetTarete(bool obtenerdatosiniciales, int ultima_version_sincro, string codpda)
        {
            // Tax rate rows of one kind, read with the standard incremental parameters plus the
            // device code.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt);
            var pcodpda = new SqlParameter("codpda", codpda);
            // The direction is set after construction rather than in an initializer. Either way it
            // is in place before FromSqlRaw runs.
            pversion_cambios_actual.Direction = ParameterDirection.Output;
            // Four positional arguments, with the device code last.
            return OC.Set<Entities.Mobile.tarete>().FromSqlRaw("dbo.sp_sync_tarete @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out,@codpda", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual, pcodpda).ToList();
        }

        /// <summary>
        /// TARIVA - OBTENER TARIVA
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.tariva> GetTariva(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Tax rate rows read without a device code.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.tariva>().FromSqlRaw("dbo.sp_sync_tariva @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// GRUPOIMPTO - OBTENER GRUPOIMPTO 
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.grupoimpto> GetGrupoimpto(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Tax group rows, read with the standard three-parameter call.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.grupoimpto>().FromSqlRaw("dbo.sp_sync_grupoimpto @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// GRUPOIMPTODETALLE - OBTENER GRUPOIMPTODETALLE 
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.grupoimptodetalle> GetGrupoimptodetalle(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Tax group detail rows, same call pattern.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.grupoimptodetalle>().FromSqlRaw("dbo.sp_sync_grupoimptodetalle @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// IMPTOIMPUESTO - OBTENER IMPTOIMPUESTO 
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.imptoimpuesto> GetImptoimpuesto(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Tax definition rows, same call pattern.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.imptoimpuesto>().FromSqlRaw("dbo.sp_sync_imptoimpuesto @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// IMPTOVALORIMPUESTO - OBTENER IMPTOVALORIMPUESTO 
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.imptovalorimpuesto> GetImptovalorimpuesto(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Tax value rows, same call pattern.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.imptovalorimpuesto>().FromSqlRaw("dbo.sp_sync_imptovalorimpuesto @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// TARBOMB - OBTENER TARBOMB
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.tarbomb> GetTarbomb(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Another tax rate catalog, read without a device code.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.tarbomb>().FromSqlRaw("dbo.sp_sync_tarbomb @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// TARICA - OBTENER TARICA
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.tarica> GetTarica(bool obtenerdatosiniciales, int ultima_version_sincro, string codpda)
        {
            // Tax rate rows filtered with the device code, built the same way as GetTarete.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt);
            var pcodpda = new SqlParameter("codpda", codpda);
            // The output direction is set here, before the query runs, as in GetTarete.
            pversion_cambios_actual.Direction = ParameterDirection.Output;
            return OC.Set<Entities.Mobile.tarica>().FromSqlRaw("dbo.sp_sync_tarica @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out,@codpda", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual, pcodpda).ToList();
        }

        /// <summary>
        /// GRUPOCTAS - OBTENER GRUPOCTAS 
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.grupoctas> GetGrupoctas(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            // Account group rows, read with the standard three-parameter call.
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.grupoctas>().FromSqlRaw("dbo.sp_sync_grupoctas @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }

        /// <summary>
        /// Concept rows, fetched with the same three incremental parameters as the other simple
        /// catalogs.
        /// </summary>
        public virtual List<Entities.Mobile.concepto> GetConcepto(bool obtenerdatosiniciales, int ultima_version_sincro)
        {
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            var pultima_version_sincro = new SqlParameter("ultima_version_sincro", ultima_version_sincro);
            var pversion_cambios_actual = new SqlParameter("version_cambios_actual", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
            return OC.Set<Entities.Mobile.concepto>().FromSqlRaw("dbo.sp_sync_concepto @obtenerdatosiniciales,@ultima_version_sincro,@version_cambios_actual out", pobtenerdatosiniciales, pultima_version_sincro, pversion_cambios_actual).ToList();
        }



        /// <summary>
        /// SALDOSCXC - OBTENER SALDOS CXC
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.saldoscxc> GetSaldoscxc2(string codpda, bool obtenerdatosiniciales, string cuentas, string terceros)
        {
            // Receivable balances for one device. The procedure takes six positional arguments in
            // the order written in the SQL text.
            var pcodpda = new SqlParameter("codpda", codpda);
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            // Both period bounds are today's date at midnight, taken from the web server's local
            // clock rather than the database server's. The requested period is therefore always a
            // single day.
            var pfechainicio = new SqlParameter("PerIniD", DateTime.Now.Date);
            var pfechafin = new SqlParameter("PerFinD", DateTime.Now.Date);
            // A null or empty string becomes DBNull.Value. A SqlParameter whose Value is a C# null
            // is treated as not supplied, so the procedure call would fail with a
            // missing-parameter error. For example, cuentas "" and cuentas null both reach the
            // procedure as SQL NULL.
            var pcuentas = new SqlParameter("cuentas", !string.IsNullOrEmpty(cuentas) ? cuentas : DBNull.Value);
            // Same null handling for the third-party filter: a null or empty string is sent as SQL
            // NULL.
            var pterceros = new SqlParameter("terceros", !string.IsNullOrEmpty(terceros) ? terceros : DBNull.Value);
            return OC.Set<Entities.Mobile.saldoscxc>().FromSqlRaw(
                "dbo.sp_sync_saldoscxc2 @codpda,@obtenerdatosiniciales,@PerIniD,@PerFinD,@cuentas,@terceros ", pcodpda, pobtenerdatosiniciales, pfechainicio, pfechafin,
                pcuentas, pterceros).ToList();
        }


        /// <summary>
        /// SALDOSART - OBTENER SALDOS ART 
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.saldosart> GetSaldosart(string codpda, bool obtenerdatosiniciales, DateTime? fechasaldo, string articulos, string bodegas)
        {
            // Stock balances for one device, with optional filters for date, items and warehouses.
            var pcodpda = new SqlParameter("codpda", codpda);
            var pobtenerdatosiniciales = new SqlParameter("obtenerdatosiniciales", obtenerdatosiniciales);
            // A date without a value is sent as SQL NULL. A date with a value is sent boxed as a
            // DateTime.
            var pfechasaldo = new SqlParameter("fechasaldo", fechasaldo.HasValue ? fechasaldo : DBNull.Value);
            // An empty or null item filter becomes SQL NULL rather than an empty string.
            var particulos = new SqlParameter("articulos", !string.IsNullOrEmpty(articulos) ? articulos : DBNull.Value);
            // The warehouse filter follows the same rule: an empty or null string becomes SQL
            // NULL.
            var pbodegas = new SqlParameter("bodegas", !string.IsNullOrEmpty(bodegas) ? bodegas : DBNull.Value);
            return OC.Set<Entities.Mobile.saldosart>().FromSqlRaw(
                "dbo.sp_sync_saldosart2 @codpda,@obtenerdatosiniciales,@fechasaldo,@articulos,@bodegas ", pcodpda, pobtenerdatosiniciales, pfechasaldo, particulos, pbodegas).ToList();
        }

        /// <summary>
        /// CONFIRMAR SYNC SALDOSART - Confirmar sincronización de catalogo de Saldos Art.
        /// </summary>
        /// <returns></returns>
        public virtual bool GetConfirmar_sync_saldosart(string codpda)
        {
            // Marks the stock balance sync rows of this device as delivered.
            var pcodpda = new SqlParameter("codpda", codpda);
            // Sets action to 'UPDATE' and sincronizado to 1 on every row for the device. The
            // statement runs at once and does not wait for SaveChanges.
            OC.Database.ExecuteSqlRaw("Update dbo.pdasincrosaldosart SET action='UPDATE', sincronizado=1 WHERE codpda=@codpda", pcodpda);
            // Returns true even when no row matched the device code. A database error is not
            // turned into false; it surfaces as an exception instead.
            return true;
        }

        /// <summary>
        /// CONFIRMAR SYNC SALDOSCXC - Confirmar sincronización de catalogo de SaldosCXC.
        /// </summary>
        /// <returns></returns>
        public virtual bool GetConfirmar_sync_saldosCXC(string codpda)
        {
            // Marks the receivable balance sync rows of this device as delivered.
            var pcodpda = new SqlParameter("codpda", codpda);
            // Same update as the stock confirmation, applied to the receivables tracking table.
            OC.Database.ExecuteSqlRaw("Update dbo.pdasaldoscxc SET action='UPDATE', sincronizado=1 WHERE codpda=@codpda", pcodpda);
            // As with the stock confirmation, the result does not depend on how many rows were
            // updated.
            return true;
        }


        /// <summary>
        /// ESTADISTICAS1 - OBTENER Estadisticas1
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.estadisticas1> GetEstadisticas1(string codpda)
        {
            // Statistics rows for one device, taken from a procedure whose only argument is the
            // device code.
            var pcodpda = new SqlParameter("codpda", codpda);
            // The trailing space in the SQL text has no effect on the call.
            return OC.Set<Entities.Mobile.estadisticas1>().FromSqlRaw("dbo.sp_sync_estadisticas1 @codpda ", pcodpda).ToList();
        }

        /// <summary>
        /// ESTADISTICAS2 - OBTENER Estadisticas2
        /// </summary>
        /// <returns></returns>
        public virtual List<Entities.Mobile.estadisticas2> GetEstadisticas2(string codpda)
        {
            // The second statistics set, also keyed only by the device code.
            var pcodpda = new SqlParameter("codpda", codpda);
            return OC.Set<Entities.Mobile.estadisticas2>().FromSqlRaw("dbo.sp_sync_estadisticas2 @codpda ", pcodpda).ToList();
        }

        /// <summary>
        /// SEGUIMIENTO POR RUTA - OBTENER SEGUIMIENTO POR RUTA
        /// </summary>
        /// <param name="perini"></param>
        /// <param name="perfin"></param>
        /// <param name="vendedorID"></param>
        /// <param name="clienteID"></param>
        /// <returns></returns>
        public virtual List<VentappSeguimientoRuta_Result> GetSeguimientoRuta(DateTime perini, DateTime perfin, string vendedorID, string clienteID)
        {
            // Delegates to a query method on the context, then materializes its results with
            // ToList before returning them.
            return OC.GetVentappSeguimientoRuta(perini, perfin, vendedorID, clienteID).ToList();
        }

    }
}
