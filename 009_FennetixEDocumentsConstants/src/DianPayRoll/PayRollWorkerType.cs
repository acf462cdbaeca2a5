/*
 * Builds a fixed catalog of payroll worker types, each pairing a two-digit code string with a
 * Spanish label. The static constructor runs once, before any static member is first used. It
 * creates the collection, builds sixteen CodeName entries into private static fields, then adds
 * each one to the collection through its public property. Callers either read one entry through
 * its named property or go through Coleccion. Every property just returns its field, so all reads
 * see the values set during that single initialization.
 */
namespace Fennetix.EDocuments.Constants.DianPayRoll
{
   public sealed class PayRollWorkerType
    {

        /// <summary>
        /// Backing field for Coleccion. It is assigned first in the static constructor because
        /// every Add call reaches the collection through Coleccion, which returns this field.
        /// </summary>
        private static CodeNameCollec _ColeccionTipos;

        /// <summary>
        /// There is one field per worker type, written only by the static constructor. Each public
        /// property below returns its field unchanged.
        /// </summary>
        private static CodeName _Dependent;
        private static CodeName _DomesticService;
        private static CodeName _Communitymother;
        private static CodeName _SENAApprentices;
        private static CodeName _PublicOfficialWithoutTakingMaximumIBC;
        private static CodeName _SENAApprenticesInProductiveStage;
        private static CodeName _PostGraduateStudentsInHealth;
        private static CodeName _PrivateEstablishmentTeacher;
        private static CodeName _StudentsContributeOnlyOccupationalHazards;
        private static CodeName _DependentPublicEntitiesOrUniversitiesWithSpecialHealthRegime;
        private static CodeName _CooperativesOrPreCooperativesOfAssociatedWork;
        private static CodeName _WorkerDependentGeneralSystemOfSharesEmployerContributions;
        private static CodeName _PartTimeWorker;
        private static CodeName _PrePensionedEntityLiquidation;
        private static CodeName _PrePensionedWitVoluntaryHealthContribution;
        private static CodeName _StudentsWorkPracticesPublicSector;
        /// <summary>
        /// The runtime runs this once per application domain, on first use of any static member,
        /// and makes other threads wait until it finishes.
        /// </summary>
        static PayRollWorkerType()
        {
            _ColeccionTipos = new CodeNameCollec();

            // Each entry takes a two-digit code string and then a Spanish label. Because codes are
            // strings with leading zeros, "01" and "1" do not match.
            _Dependent = new CodeName("01", "Dependiente");
            _DomesticService = new CodeName("02", "Servicio doméstico");
            // Codes jump from 02 to 04 and later by larger steps, so a code cannot be derived from
            // an entry's position.
            _Communitymother = new CodeName("04", "Madre comunitaria"); ;
            _SENAApprentices = new CodeName("12", "Aprendices del SENA en etapa lectiva");
            _PublicOfficialWithoutTakingMaximumIBC = new CodeName("18", "Funcionarios públicos sin tope máximo en el IBC");
            _SENAApprenticesInProductiveStage = new CodeName("19", "Aprendices del SENA en etapa productiva");
            _PostGraduateStudentsInHealth = new CodeName("21", "Estudiantes de postgrado en salud (Decreto 190 de 1996");
            _PrivateEstablishmentTeacher = new CodeName("22", "Profesor de establecimiento particular");
            _StudentsContributeOnlyOccupationalHazards = new CodeName("23", "Estudiantes aportes solo riesgos laborales");
            _DependentPublicEntitiesOrUniversitiesWithSpecialHealthRegime = new CodeName("30", "Dependiente entidades o universidades públicas reg.esp.salud");
            _CooperativesOrPreCooperativesOfAssociatedWork = new CodeName("31", "Cooperados de cooperativas de trabajo asociado");
            _WorkerDependentGeneralSystemOfSharesEmployerContributions = new CodeName("47", "Trabajador dependiente de entidad beneficiaria del sistema general de participaciones - aportes patronales");
            _PartTimeWorker = new CodeName("51", "Trabajador de tiempo parcial");
            _PrePensionedEntityLiquidation = new CodeName("54", "Pre pensionado de entidad en liquidación");
            _PrePensionedWitVoluntaryHealthContribution = new CodeName("56", "Pre pensionado con aporte voluntario a salud");
            _StudentsWorkPracticesPublicSector = new CodeName("58", "Estudiantes de prácticas laborales en el sector público");

            // These calls read the fields through the public properties, so the assignments above
            // must come first. Moving the Add calls ahead of them would add uninitialized default
            // values.
            Coleccion.Add(Dependent);
            Coleccion.Add(DomesticService);
            Coleccion.Add(Communitymother);
            Coleccion.Add(SENAApprentices);
            Coleccion.Add(PublicOfficialWithoutTakingMaximumIBC);
            Coleccion.Add(SENAApprenticesInProductiveStage);
            Coleccion.Add(PostGraduateStudentsInHealth);
            Coleccion.Add(PrivateEstablishmentTeacher);
            Coleccion.Add(StudentsContributeOnlyOccupationalHazards);
            Coleccion.Add(DependentPublicEntitiesOrUniversitiesWithSpecialHealthRegime);
            Coleccion.Add(CooperativesOrPreCooperativesOfAssociatedWork);
            Coleccion.Add(WorkerDependentGeneralSystemOfSharesEmployerContributions);
            Coleccion.Add(PartTimeWorker);
            Coleccion.Add(PrePensionedEntityLiquidation);
            Coleccion.Add(PrePensionedWitVoluntaryHealthContribution);
            // Entries are added in ascending code order, 01 through 58. A new worker type needs a
            // field, an assignment, an Add call here and a property.
            Coleccion.Add(StudentsWorkPracticesPublicSector);
        }

        /// <summary>
        /// Catalog of all sixteen entries for listing or lookup. The getter returns the field set
        /// in the static constructor.
        /// </summary>
        public static CodeNameCollec Coleccion
        {
            get
            {
                return _ColeccionTipos;
            }
        }
        /// <summary>
        /// Named accessors such as this one return a single entry without searching Coleccion. The
        /// value returned is the one passed to Coleccion.Add in the constructor.
        /// </summary>
        public static CodeName Dependent
        {
            get
            {
                return _Dependent;
            }
        }

        public static CodeName DomesticService
        {
            get
            {
                return _DomesticService;
            }
        }

        public static CodeName Communitymother
        {
            get
            {
                return _Communitymother;
            }
        }
 
        public static CodeName SENAApprentices
        {
            get
            {
                return _SENAApprentices;
            }
        }
 
        public static CodeName PublicOfficialWithoutTakingMaximumIBC
        {
            get
            {
                return _PublicOfficialWithoutTakingMaximumIBC;
            }
        }

        public static CodeName SENAApprenticesInProductiveStage
        {
            get
            {
                return _SENAApprenticesInProductiveStage;
            }
        }

        public static CodeName PostGraduateStudentsInHealth
        {
            get
            {
                return _PostGraduateStudentsInHealth;
            }
        }

        public static CodeName PrivateEstablishmentTeacher
        {
            get
            {
                return _PrivateEstablishmentTeacher;
            }
        }

        public static CodeName StudentsContributeOnlyOccupationalHazards
        {
            get
            {
                return _StudentsContributeOnlyOccupationalHazards;
            }
        }

        public static CodeName DependentPublicEntitiesOrUniversitiesWithSpecialHealthRegime
        {
            get
            {
                return _DependentPublicEntitiesOrUniversitiesWithSpecialHealthRegime;
            }
        }

        public static CodeName CooperativesOrPreCooperativesOfAssociatedWork
        {
            get
            {
                return _CooperativesOrPreCooperativesOfAssociatedWork;
            }
        }

        public static CodeName WorkerDependentGeneralSystemOfSharesEmployerContributions
        {
            get
            {
                return _WorkerDependentGeneralSystemOfSharesEmployerContributions;
            }
        }

        public static CodeName PartTimeWorker
        {
            get
            {
                return _PartTimeWorker;
            }
        }

        public static CodeName PrePensionedEntityLiquidation
        {
            get
            {
                return _PrePensionedEntityLiquidation;
            }
        }

        public static CodeName PrePensionedWitVoluntaryHealthContribution
        {
            get
            {
                return _PrePensionedWitVoluntaryHealthContribution;
            }
        }

        public static CodeName StudentsWorkPracticesPublicSector
        {
            get
            {
                return _StudentsWorkPracticesPublicSector;
            }
        }
    }
}
