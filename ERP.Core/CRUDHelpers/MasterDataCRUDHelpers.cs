using ERP.DAL.Core;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;

namespace ERP.Core
{
    /// <summary>Datos de un cliente nuevo (tercero con su registro de cliente).</summary>
    public class Cliente
    {
        /// <summary>Identificación (id del tercero).</summary>
        public string id { get; set; }
        public string nombre1 { get; set; }
        public string direccion { get; set; }
        public string telefonos { get; set; }
        public string email { get; set; }
        /// <summary>Clase de identificación (C cédula, N NIT, ...).</summary>
        public string claseid { get; set; }
        public string ciudadID { get; set; }
        public int plazo { get; set; }
        public decimal cupo { get; set; }
        public decimal cuponfactura { get; set; }
        public string listprecioID { get; set; }
    }

    /// <summary>Dirección postal recibida de un sistema externo para un tercero.</summary>
    public class DireccionPostal
    {
        public string codigoexterno { get; set; }
        public string descripcion { get; set; }
        public string direccion { get; set; }
        public string nomciudad { get; set; }
    }

    /// <summary>Terceros: creación de clientes y de su registro base.</summary>
    public class ThirdCRUDHelper : CRUDHelperBase<tercero>
    {
        public ThirdCRUDHelper(ERPContext dc) : base(dc, "id") { }

        /// <summary>Registro base (tercerobase) de un tercero nuevo, agregado al contexto.</summary>
        public tercerobase CreateBaseThird()
        {
            var tb = new tercerobase();
            Stamp(tb, true);
            DC.Set<tercerobase>().Add(tb);
            return tb;
        }

        /// <summary>
        /// Crea el tercero cliente con su registro de cliente (plazo, cupo, lista de precios). Si el
        /// tercero ya existe (en la base o en el lote) lo devuelve sin cambios.
        /// </summary>
        public async Task<tercero> CreateCustomer(Cliente cliente)
        {
            if (cliente == null) throw new ArgumentNullException(nameof(cliente));
            if (string.IsNullOrWhiteSpace(cliente.id)) throw new Exceptions.ValidationException("El cliente no tiene identificación.");
            var id = cliente.id.Trim();
            var existing = await Get(id);
            if (existing != null) return existing;

            var ter = new tercero
            {
                id = id,
                nombre = cliente.nombre1,
                nombrecompleto = cliente.nombre1,
                direccion = cliente.direccion,
                telefono = cliente.telefonos,
                email = cliente.email,
                claseid = cliente.claseid,
                ciudadID = cliente.ciudadID,
                escliente = true,
                fechacreacion = DateTime.Now,
            };
            ter.tercerobase = CreateBaseThird();
            Stamp(ter, true);

            var cli = new cliente();
            EntityMapper.Set(cli, "id", id);
            EntityMapper.Set(cli, "plazo", cliente.plazo);
            EntityMapper.Set(cli, "cupo", cliente.cupo);
            EntityMapper.Set(cli, "cupo2", cliente.cuponfactura);
            EntityMapper.Set(cli, "listprecioID", cliente.listprecioID);
            Stamp(cli, true);
            ter.cliente = cli;

            Set.Add(ter);
            await SaveIfNotBatch();
            return ter;
        }
    }

    /// <summary>Artículos: creación y actualización desde DTOs de integración.</summary>
    public class ProductCRUDHelper : CRUDHelperBase<articulo>
    {
        public ProductCRUDHelper(ERPContext dc) : base(dc) { }

        /// <summary>Artículo base (articulobase) de un artículo nuevo, agregado al contexto.</summary>
        public articulobase CreateBaseProduct()
        {
            var ab = new articulobase();
            Stamp(ab, true);
            DC.Set<articulobase>().Add(ab);
            return ab;
        }

        /// <summary>Nuevo artículo a partir del DTO (mismos nombres de propiedad); se le crea su artículo base.</summary>
        public async Task<articulo> CreateProduct(object dto)
        {
            var art = dto as articulo ?? EntityMapper.Map<articulo>(dto);
            art.id ??= art.codigo;
            art = await Create(art);
            if (art.articulobase == null)
            {
                var ab = CreateBaseProduct();
                ab.codigo = art.codigo;
                ab.descripcion = art.nombre;
                art.articulobase = ab;
            }
            return art;
        }

        /// <summary>Actualiza el artículo guardado con los valores dados; save = true guarda enseguida.</summary>
        public async Task<articulo> UpdateProduct(articulo entity, bool save)
        {
            var batch = BatchMode;
            BatchMode = !save;
            try { return await Update(entity); }
            finally { BatchMode = batch; }
        }
    }

    /// <summary>Direcciones postales de terceros.</summary>
    public class AddressCRUDHelper : CRUDHelperBase<direccionpostal>
    {
        public AddressCRUDHelper(ERPContext dc) : base(dc, "codigoexterno") { }

        /// <summary>
        /// Crea (o actualiza, por código externo) la dirección postal y la deja en el contexto; la
        /// ciudad se busca por nombre. El tercero da la dirección de contacto a la que pertenece.
        /// </summary>
        public direccionpostal CreatePostalAddressRelatingThird(DireccionPostal direccion, tercero ter)
        {
            if (direccion == null) throw new ArgumentNullException(nameof(direccion));
            var dp = Set.Local.FirstOrDefault(d => d.codigoexterno == direccion.codigoexterno)
                     ?? Set.FirstOrDefault(d => d.codigoexterno == direccion.codigoexterno);
            bool nueva = dp == null;
            dp ??= new direccionpostal { codigoexterno = direccion.codigoexterno, validodesde = DateTime.Today, validohasta = DateTime.MaxValue.Date };
            dp.direccion = direccion.direccion;
            dp.direccion1 = direccion.descripcion;
            if (!string.IsNullOrWhiteSpace(direccion.nomciudad))
            {
                var nombre = direccion.nomciudad.Trim().ToLower();
                var ciudad = DC.Set<ciudad>().Where(c => c.nombre.ToLower() == nombre).FirstOrDefault();
                if (ciudad != null) EntityMapper.Set(dp, "ciudadID", EntityMapper.Get(ciudad, "id"));
            }
            if (nueva)
            {
                // A new address is a location of its own (dircontactbase), related to the third party's base.
                var ubicacion = new dircontactbase { esdireccion = true, descripcion = direccion.descripcion, fechacreacion = DateTime.Now, fechamodifica = DateTime.Now };
                DC.Set<dircontactbase>().Add(ubicacion);
                DC.SaveChanges(); // its key, for the relation row below
                dp.dircontactbaseID = ubicacion.id;
                if (ter?.tercerobaseID != null)
                    DC.Set<terdircontactrela>().Add(new terdircontactrela { tercerobaseID = ter.tercerobaseID, dircontactbaseID = ubicacion.id, esdireccion = true });
            }
            if (nueva) Set.Add(dp);
            if (!BatchMode) DC.SaveChanges();
            return dp;
        }
    }

    /// <summary>Documentos: detalle de formas de pago.</summary>
    public class DocumentCRUDHelper
    {
        public DocumentCRUDHelper(ERPContext dc)
        {
            DC = dc ?? throw new ArgumentNullException(nameof(dc));
        }

        public ERPContext DC { get; }

        /// <summary>Nueva forma de pago del documento por el total pendiente, agregada al contexto y al documento.</summary>
        public itfpago CreateItfpago(documento doc)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            var pagos = doc.itfpagos ?? new List<itfpago>();
            var itf = new itfpago
            {
                documentID = doc.id,
                orden = pagos.Any() ? pagos.Max(p => p.orden) + 1 : 1,
                vrfpago = doc.vrtotal - pagos.Sum(p => p.vrfpago),
                terceroID = doc.terceroID1,
                ccostoID = doc.ccostoID,
                areadatosID = doc.areadatosID,
            };
            itf.documento = doc;
            doc.itfpagos ??= pagos;
            doc.itfpagos.Add(itf);
            DC.Set<itfpago>().Add(itf);
            return itf;
        }
    }
}
