using ERP.Entities.Mobile;
using System;

namespace ERP.Services.Base.TempEntities
{

    /// <summary>
    /// Empty base shared by the container transfer types.
    /// </summary>
    public class ContainerBase
    {

    }

    /// <summary>
    /// Class DocumentContainer.
    /// </summary>
    /// <seealso cref="ERP.Services.Base.TempEntities.ContainerBase"/>
    public class DocumentContainer : ContainerBase
    {

        /// <summary>
        /// Null while the draft has no temporary record.
        /// </summary>
        public Guid? DocumentTempID { get; set; }
        public tercero? Cliente { get; set; }
        public tercero? Vendedor { get; set; }
        public documento Documento { get; set; }
        public itart? CurrentItart { get; set; }
        public itfpago? CurrentItfpago { get; set; }
        /// <summary>
        /// IsValid and Message let a caller pass a failure reason back with the container.
        /// </summary>
        public bool IsValid { get; set; }
        public string? Message { get; set; }
        public string ListPrecioID { get; set; }

    }

    /// <summary>
    /// Class VendedorConfigContainer.
    /// </summary>
    /// <seealso cref="ERP.Services.Base.TempEntities.ContainerBase"/>
    public class VendedorConfigContainer : ContainerBase
    {

        #region Properties

        /// <summary>
        /// Gets or sets the vendedor.
        /// </summary>
        /// <value>The vendedor.</value>
        public tercero? Vendedor { get; set; }
        public tercero? RepresentanteVentas { get; set; }

        #endregion Properties

    }
    /// <summary>
    /// Class AppConfigContainer.
    /// </summary>
    /// <seealso cref="ERP.Services.Base.TempEntities.ContainerBase"/>
    public class AppConfigContainer : ContainerBase
    {

        #region Properties

        /// <summary>
        /// Gets or sets the empresa.
        /// </summary>
        /// <value>The empresa.</value>
        public empresa? Empresa { get; set; }

        /// <summary>
        /// Starts as an empty container, so VendedorInfo is never null unless set to null.
        /// </summary>
        public VendedorConfigContainer VendedorInfo { get; set; } = new VendedorConfigContainer();

        #endregion Properties


    }

    public class Mi_AppConfigContainer : ContainerBase
    {
        public empresa? Empresa { get; set; }
        public tercero? Cliente { get; set; } 
    }
}
