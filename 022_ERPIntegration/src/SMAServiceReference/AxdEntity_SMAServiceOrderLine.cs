namespace ERP.Integration.SMAServiceReference {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2046.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/SMASvOrderQ")]
    public class AxdEntity_SMAServiceOrderLine : object, System.ComponentModel.INotifyPropertyChanged {
        
        private System.Nullable<long> recIdField;
        
        private bool recIdFieldSpecified;
        
        private System.Nullable<int> recVersionField;
        
        private bool recVersionFieldSpecified;
        
        private string serviceOrderIdField;
        
        private System.Nullable<decimal> serviceOrderLineNumField;
        
        private bool serviceOrderLineNumFieldSpecified;
        
        private System.Nullable<AxdExtType_SMASignOff> signOffField;
        
        private bool signOffFieldSpecified;
        
        private System.Nullable<AxdEnum_SMAServiceOrderOrigin> originField;
        
        private bool originFieldSpecified;
        
        private System.Nullable<int> agreementLineNumField;
        
        private bool agreementLineNumFieldSpecified;
        
        private System.Nullable<System.DateTime> dateCalculatedField;
        
        private bool dateCalculatedFieldSpecified;
        
        private System.Nullable<System.DateTime> dateExecutionField;
        
        private bool dateExecutionFieldSpecified;
        
        private string serviceObjectIdField;
        
        private System.Nullable<AxdEnum_SMATransactionType> transactionTypeField;
        
        private bool transactionTypeFieldSpecified;
        
        private string serviceTaskIdField;
        
        private string descriptionServiceField;
        
        private System.Nullable<System.DateTime> dateRangeToField;
        
        private bool dateRangeToFieldSpecified;
        
        private System.Nullable<System.DateTime> dateRangeFromField;
        
        private bool dateRangeFromFieldSpecified;
        
        private decimal qtyField;
        
        private string unitField;
        
        private System.Nullable<System.DateTime> timeSheetStartTimeField;
        
        private bool timeSheetStartTimeFieldSpecified;
        
        private System.Nullable<System.DateTime> timeSheetEndTimeField;
        
        private bool timeSheetEndTimeFieldSpecified;
        
        private string invoiceIdField;
        
        private string projTransIdField;
        
        private string itemIdField;
        
        private string projLinePropertyIdField;
        
        private string projCategoryIdField;
        
        private string projCurrencyCodeField;
        
        private string projTaxItemGroupField;
        
        private string projTaxGroupField;
        
        private string projTransTxtField;
        
        private System.Nullable<AxdEnum_SMAServiceOrderStatus> serviceOrderStatusField;
        
        private bool serviceOrderStatusFieldSpecified;
        
        private string agreementIdField;
        
        private string descriptionField;
        
        private System.Nullable<decimal> projSalesPriceField;
        
        private bool projSalesPriceFieldSpecified;
        
        private System.Nullable<decimal> projCostPriceField;
        
        private bool projCostPriceFieldSpecified;
        
        private string taxGroupExpenseField;
        
        private string currencyIdCostField;
        
        private string projIdField;
        
        private System.Nullable<AxdEnum_LedgerJournalACType> offsetAccountTypeExpenseField;
        
        private bool offsetAccountTypeExpenseFieldSpecified;
        
        private string taxItemGroupExpenseField;
        
        private string activityIdField;
        
        private System.Nullable<System.DateTime> serviceTimeStartAfterField;
        
        private bool serviceTimeStartAfterFieldSpecified;
        
        private System.Nullable<System.DateTime> serviceTimeEndBeforeField;
        
        private bool serviceTimeEndBeforeFieldSpecified;
        
        private string serviceObjectRelationIdField;

        private AxdType_LedgerAccount ledgerDimensionField;

        private AxdType_DimensionAttributeValueSet defaultDimensionField;

        private string workerField;

        private string activityNumberField;
        
        private System.Nullable<decimal> assessableValue_INField;
        
        private bool assessableValue_INFieldSpecified;
        
        private string companyLocation_INField;
        
        private AxdEntityKey_CustomsTariffCodeTable_IN customsTariffCodeTable_INField;
        
        private System.Nullable<AxdEnum_DirectSettlement_IN> directSettlement_INField;
        
        private bool directSettlement_INFieldSpecified;
        
        private System.Nullable<AxdEnum_NoYes> dSA_INField;
        
        private bool dSA_INFieldSpecified;
        
        private System.Nullable<AxdEnum_ExciseRecordType_IN> exciseRecordType_INField;
        
        private bool exciseRecordType_INFieldSpecified;
        
        private string exciseTariffCodes_INField;
        
        private System.Nullable<AxdEnum_ExciseType_IN> exciseType_INField;
        
        private bool exciseType_INFieldSpecified;
        
        private System.Nullable<decimal> maximumRetailPrice_INField;
        
        private bool maximumRetailPrice_INFieldSpecified;
        
        private AxdEntityKey_LogisticsPostalAddress postalAddress_INField;
        
        private string salesTaxFormTypes_INField;
        
        private string serviceCodeTable_INField;
        
        private string taxInventVATCommodityCodeId_INField;
        
        private string tCSGroup_INField;
        
        private string tDSGroup_INField;
        
        private System.Nullable<long> warehouseLocation_INField;
        
        private bool warehouseLocation_INFieldSpecified;
        
        private System.Nullable<decimal> sRFEstimatedQtyField;
        
        private bool sRFEstimatedQtyFieldSpecified;
        
        private AxdEntity_InventDim[] inventDimField;
        
        private string classField;
        
        private AxdEnum_AxdEntityAction actionField;
        
        private bool actionFieldSpecified;
        
        /// <remarks/>
        public AxdEntity_SMAServiceOrderLine() {
            this.classField = "entity";
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public System.Nullable<long> RecId {
            get {
                return this.recIdField;
            }
            set {
                this.recIdField = value;
                this.RaisePropertyChanged("RecId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecIdSpecified {
            get {
                return this.recIdFieldSpecified;
            }
            set {
                this.recIdFieldSpecified = value;
                this.RaisePropertyChanged("RecIdSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public System.Nullable<int> RecVersion {
            get {
                return this.recVersionField;
            }
            set {
                this.recVersionField = value;
                this.RaisePropertyChanged("RecVersion");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecVersionSpecified {
            get {
                return this.recVersionFieldSpecified;
            }
            set {
                this.recVersionFieldSpecified = value;
                this.RaisePropertyChanged("RecVersionSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string ServiceOrderId {
            get {
                return this.serviceOrderIdField;
            }
            set {
                this.serviceOrderIdField = value;
                this.RaisePropertyChanged("ServiceOrderId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public System.Nullable<decimal> ServiceOrderLineNum {
            get {
                return this.serviceOrderLineNumField;
            }
            set {
                this.serviceOrderLineNumField = value;
                this.RaisePropertyChanged("ServiceOrderLineNum");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ServiceOrderLineNumSpecified {
            get {
                return this.serviceOrderLineNumFieldSpecified;
            }
            set {
                this.serviceOrderLineNumFieldSpecified = value;
                this.RaisePropertyChanged("ServiceOrderLineNumSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public System.Nullable<AxdExtType_SMASignOff> SignOff {
            get {
                return this.signOffField;
            }
            set {
                this.signOffField = value;
                this.RaisePropertyChanged("SignOff");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SignOffSpecified {
            get {
                return this.signOffFieldSpecified;
            }
            set {
                this.signOffFieldSpecified = value;
                this.RaisePropertyChanged("SignOffSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public System.Nullable<AxdEnum_SMAServiceOrderOrigin> Origin {
            get {
                return this.originField;
            }
            set {
                this.originField = value;
                this.RaisePropertyChanged("Origin");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OriginSpecified {
            get {
                return this.originFieldSpecified;
            }
            set {
                this.originFieldSpecified = value;
                this.RaisePropertyChanged("OriginSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=6)]
        public System.Nullable<int> AgreementLineNum {
            get {
                return this.agreementLineNumField;
            }
            set {
                this.agreementLineNumField = value;
                this.RaisePropertyChanged("AgreementLineNum");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AgreementLineNumSpecified {
            get {
                return this.agreementLineNumFieldSpecified;
            }
            set {
                this.agreementLineNumFieldSpecified = value;
                this.RaisePropertyChanged("AgreementLineNumSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true, Order=7)]
        public System.Nullable<System.DateTime> DateCalculated {
            get {
                return this.dateCalculatedField;
            }
            set {
                this.dateCalculatedField = value;
                this.RaisePropertyChanged("DateCalculated");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateCalculatedSpecified {
            get {
                return this.dateCalculatedFieldSpecified;
            }
            set {
                this.dateCalculatedFieldSpecified = value;
                this.RaisePropertyChanged("DateCalculatedSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true, Order=8)]
        public System.Nullable<System.DateTime> DateExecution {
            get {
                return this.dateExecutionField;
            }
            set {
                this.dateExecutionField = value;
                this.RaisePropertyChanged("DateExecution");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateExecutionSpecified {
            get {
                return this.dateExecutionFieldSpecified;
            }
            set {
                this.dateExecutionFieldSpecified = value;
                this.RaisePropertyChanged("DateExecutionSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=9)]
        public string ServiceObjectId {
            get {
                return this.serviceObjectIdField;
            }
            set {
                this.serviceObjectIdField = value;
                this.RaisePropertyChanged("ServiceObjectId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=10)]
        public System.Nullable<AxdEnum_SMATransactionType> TransactionType {
            get {
                return this.transactionTypeField;
            }
            set {
                this.transactionTypeField = value;
                this.RaisePropertyChanged("TransactionType");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionTypeSpecified {
            get {
                return this.transactionTypeFieldSpecified;
            }
            set {
                this.transactionTypeFieldSpecified = value;
                this.RaisePropertyChanged("TransactionTypeSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
        public string ServiceTaskId {
            get {
                return this.serviceTaskIdField;
            }
            set {
                this.serviceTaskIdField = value;
                this.RaisePropertyChanged("ServiceTaskId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=12)]
        public string DescriptionService {
            get {
                return this.descriptionServiceField;
            }
            set {
                this.descriptionServiceField = value;
                this.RaisePropertyChanged("DescriptionService");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true, Order=13)]
        public System.Nullable<System.DateTime> DateRangeTo {
            get {
                return this.dateRangeToField;
            }
            set {
                this.dateRangeToField = value;
                this.RaisePropertyChanged("DateRangeTo");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateRangeToSpecified {
            get {
                return this.dateRangeToFieldSpecified;
            }
            set {
                this.dateRangeToFieldSpecified = value;
                this.RaisePropertyChanged("DateRangeToSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true, Order=14)]
        public System.Nullable<System.DateTime> DateRangeFrom {
            get {
                return this.dateRangeFromField;
            }
            set {
                this.dateRangeFromField = value;
                this.RaisePropertyChanged("DateRangeFrom");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateRangeFromSpecified {
            get {
                return this.dateRangeFromFieldSpecified;
            }
            set {
                this.dateRangeFromFieldSpecified = value;
                this.RaisePropertyChanged("DateRangeFromSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public decimal Qty {
            get {
                return this.qtyField;
            }
            set {
                this.qtyField = value;
                this.RaisePropertyChanged("Qty");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=16)]
        public string Unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
                this.RaisePropertyChanged("Unit");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="time", IsNullable=true, Order=17)]
        public System.Nullable<System.DateTime> TimeSheetStartTime {
            get {
                return this.timeSheetStartTimeField;
            }
            set {
                this.timeSheetStartTimeField = value;
                this.RaisePropertyChanged("TimeSheetStartTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeSheetStartTimeSpecified {
            get {
                return this.timeSheetStartTimeFieldSpecified;
            }
            set {
                this.timeSheetStartTimeFieldSpecified = value;
                this.RaisePropertyChanged("TimeSheetStartTimeSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="time", IsNullable=true, Order=18)]
        public System.Nullable<System.DateTime> TimeSheetEndTime {
            get {
                return this.timeSheetEndTimeField;
            }
            set {
                this.timeSheetEndTimeField = value;
                this.RaisePropertyChanged("TimeSheetEndTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeSheetEndTimeSpecified {
            get {
                return this.timeSheetEndTimeFieldSpecified;
            }
            set {
                this.timeSheetEndTimeFieldSpecified = value;
                this.RaisePropertyChanged("TimeSheetEndTimeSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=19)]
        public string InvoiceId {
            get {
                return this.invoiceIdField;
            }
            set {
                this.invoiceIdField = value;
                this.RaisePropertyChanged("InvoiceId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=20)]
        public string ProjTransId {
            get {
                return this.projTransIdField;
            }
            set {
                this.projTransIdField = value;
                this.RaisePropertyChanged("ProjTransId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=21)]
        public string ItemId {
            get {
                return this.itemIdField;
            }
            set {
                this.itemIdField = value;
                this.RaisePropertyChanged("ItemId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public string ProjLinePropertyId {
            get {
                return this.projLinePropertyIdField;
            }
            set {
                this.projLinePropertyIdField = value;
                this.RaisePropertyChanged("ProjLinePropertyId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public string ProjCategoryId {
            get {
                return this.projCategoryIdField;
            }
            set {
                this.projCategoryIdField = value;
                this.RaisePropertyChanged("ProjCategoryId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=24)]
        public string ProjCurrencyCode {
            get {
                return this.projCurrencyCodeField;
            }
            set {
                this.projCurrencyCodeField = value;
                this.RaisePropertyChanged("ProjCurrencyCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=25)]
        public string ProjTaxItemGroup {
            get {
                return this.projTaxItemGroupField;
            }
            set {
                this.projTaxItemGroupField = value;
                this.RaisePropertyChanged("ProjTaxItemGroup");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=26)]
        public string ProjTaxGroup {
            get {
                return this.projTaxGroupField;
            }
            set {
                this.projTaxGroupField = value;
                this.RaisePropertyChanged("ProjTaxGroup");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=27)]
        public string ProjTransTxt {
            get {
                return this.projTransTxtField;
            }
            set {
                this.projTransTxtField = value;
                this.RaisePropertyChanged("ProjTransTxt");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=28)]
        public System.Nullable<AxdEnum_SMAServiceOrderStatus> ServiceOrderStatus {
            get {
                return this.serviceOrderStatusField;
            }
            set {
                this.serviceOrderStatusField = value;
                this.RaisePropertyChanged("ServiceOrderStatus");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ServiceOrderStatusSpecified {
            get {
                return this.serviceOrderStatusFieldSpecified;
            }
            set {
                this.serviceOrderStatusFieldSpecified = value;
                this.RaisePropertyChanged("ServiceOrderStatusSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=29)]
        public string AgreementId {
            get {
                return this.agreementIdField;
            }
            set {
                this.agreementIdField = value;
                this.RaisePropertyChanged("AgreementId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=30)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
                this.RaisePropertyChanged("Description");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=31)]
        public System.Nullable<decimal> ProjSalesPrice {
            get {
                return this.projSalesPriceField;
            }
            set {
                this.projSalesPriceField = value;
                this.RaisePropertyChanged("ProjSalesPrice");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProjSalesPriceSpecified {
            get {
                return this.projSalesPriceFieldSpecified;
            }
            set {
                this.projSalesPriceFieldSpecified = value;
                this.RaisePropertyChanged("ProjSalesPriceSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=32)]
        public System.Nullable<decimal> ProjCostPrice {
            get {
                return this.projCostPriceField;
            }
            set {
                this.projCostPriceField = value;
                this.RaisePropertyChanged("ProjCostPrice");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProjCostPriceSpecified {
            get {
                return this.projCostPriceFieldSpecified;
            }
            set {
                this.projCostPriceFieldSpecified = value;
                this.RaisePropertyChanged("ProjCostPriceSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=33)]
        public string TaxGroupExpense {
            get {
                return this.taxGroupExpenseField;
            }
            set {
                this.taxGroupExpenseField = value;
                this.RaisePropertyChanged("TaxGroupExpense");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=34)]
        public string CurrencyIdCost {
            get {
                return this.currencyIdCostField;
            }
            set {
                this.currencyIdCostField = value;
                this.RaisePropertyChanged("CurrencyIdCost");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=35)]
        public string ProjId {
            get {
                return this.projIdField;
            }
            set {
                this.projIdField = value;
                this.RaisePropertyChanged("ProjId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=36)]
        public System.Nullable<AxdEnum_LedgerJournalACType> OffsetAccountTypeExpense {
            get {
                return this.offsetAccountTypeExpenseField;
            }
            set {
                this.offsetAccountTypeExpenseField = value;
                this.RaisePropertyChanged("OffsetAccountTypeExpense");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OffsetAccountTypeExpenseSpecified {
            get {
                return this.offsetAccountTypeExpenseFieldSpecified;
            }
            set {
                this.offsetAccountTypeExpenseFieldSpecified = value;
                this.RaisePropertyChanged("OffsetAccountTypeExpenseSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=37)]
        public string TaxItemGroupExpense {
            get {
                return this.taxItemGroupExpenseField;
            }
            set {
                this.taxItemGroupExpenseField = value;
                this.RaisePropertyChanged("TaxItemGroupExpense");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=38)]
        public string ActivityId {
            get {
                return this.activityIdField;
            }
            set {
                this.activityIdField = value;
                this.RaisePropertyChanged("ActivityId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="time", IsNullable=true, Order=39)]
        public System.Nullable<System.DateTime> ServiceTimeStartAfter {
            get {
                return this.serviceTimeStartAfterField;
            }
            set {
                this.serviceTimeStartAfterField = value;
                this.RaisePropertyChanged("ServiceTimeStartAfter");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ServiceTimeStartAfterSpecified {
            get {
                return this.serviceTimeStartAfterFieldSpecified;
            }
            set {
                this.serviceTimeStartAfterFieldSpecified = value;
                this.RaisePropertyChanged("ServiceTimeStartAfterSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="time", IsNullable=true, Order=40)]
        public System.Nullable<System.DateTime> ServiceTimeEndBefore {
            get {
                return this.serviceTimeEndBeforeField;
            }
            set {
                this.serviceTimeEndBeforeField = value;
                this.RaisePropertyChanged("ServiceTimeEndBefore");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ServiceTimeEndBeforeSpecified {
            get {
                return this.serviceTimeEndBeforeFieldSpecified;
            }
            set {
                this.serviceTimeEndBeforeFieldSpecified = value;
                this.RaisePropertyChanged("ServiceTimeEndBeforeSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=41)]
        public string ServiceObjectRelationId {
            get {
                return this.serviceObjectRelationIdField;
            }
            set {
                this.serviceObjectRelationIdField = value;
                this.RaisePropertyChanged("ServiceObjectRelationId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=42)]
        public AxdType_LedgerAccount LedgerDimension {
            get {
                return this.ledgerDimensionField;
            }
            set {
                this.ledgerDimensionField = value;
                this.RaisePropertyChanged("LedgerDimension");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=43)]
        public AxdType_DimensionAttributeValueSet DefaultDimension {
            get {
                return this.defaultDimensionField;
            }
            set {
                this.defaultDimensionField = value;
                this.RaisePropertyChanged("DefaultDimension");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=44)]
        public string Worker {
            get {
                return this.workerField;
            }
            set {
                this.workerField = value;
                this.RaisePropertyChanged("Worker");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=45)]
        public string ActivityNumber {
            get {
                return this.activityNumberField;
            }
            set {
                this.activityNumberField = value;
                this.RaisePropertyChanged("ActivityNumber");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=46)]
        public System.Nullable<decimal> AssessableValue_IN {
            get {
                return this.assessableValue_INField;
            }
            set {
                this.assessableValue_INField = value;
                this.RaisePropertyChanged("AssessableValue_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AssessableValue_INSpecified {
            get {
                return this.assessableValue_INFieldSpecified;
            }
            set {
                this.assessableValue_INFieldSpecified = value;
                this.RaisePropertyChanged("AssessableValue_INSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=47)]
        public string CompanyLocation_IN {
            get {
                return this.companyLocation_INField;
            }
            set {
                this.companyLocation_INField = value;
                this.RaisePropertyChanged("CompanyLocation_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=48)]
        public AxdEntityKey_CustomsTariffCodeTable_IN CustomsTariffCodeTable_IN {
            get {
                return this.customsTariffCodeTable_INField;
            }
            set {
                this.customsTariffCodeTable_INField = value;
                this.RaisePropertyChanged("CustomsTariffCodeTable_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=49)]
        public System.Nullable<AxdEnum_DirectSettlement_IN> DirectSettlement_IN {
            get {
                return this.directSettlement_INField;
            }
            set {
                this.directSettlement_INField = value;
                this.RaisePropertyChanged("DirectSettlement_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DirectSettlement_INSpecified {
            get {
                return this.directSettlement_INFieldSpecified;
            }
            set {
                this.directSettlement_INFieldSpecified = value;
                this.RaisePropertyChanged("DirectSettlement_INSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=50)]
        public System.Nullable<AxdEnum_NoYes> DSA_IN {
            get {
                return this.dSA_INField;
            }
            set {
                this.dSA_INField = value;
                this.RaisePropertyChanged("DSA_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DSA_INSpecified {
            get {
                return this.dSA_INFieldSpecified;
            }
            set {
                this.dSA_INFieldSpecified = value;
                this.RaisePropertyChanged("DSA_INSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=51)]
        public System.Nullable<AxdEnum_ExciseRecordType_IN> ExciseRecordType_IN {
            get {
                return this.exciseRecordType_INField;
            }
            set {
                this.exciseRecordType_INField = value;
                this.RaisePropertyChanged("ExciseRecordType_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExciseRecordType_INSpecified {
            get {
                return this.exciseRecordType_INFieldSpecified;
            }
            set {
                this.exciseRecordType_INFieldSpecified = value;
                this.RaisePropertyChanged("ExciseRecordType_INSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=52)]
        public string ExciseTariffCodes_IN {
            get {
                return this.exciseTariffCodes_INField;
            }
            set {
                this.exciseTariffCodes_INField = value;
                this.RaisePropertyChanged("ExciseTariffCodes_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=53)]
        public System.Nullable<AxdEnum_ExciseType_IN> ExciseType_IN {
            get {
                return this.exciseType_INField;
            }
            set {
                this.exciseType_INField = value;
                this.RaisePropertyChanged("ExciseType_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExciseType_INSpecified {
            get {
                return this.exciseType_INFieldSpecified;
            }
            set {
                this.exciseType_INFieldSpecified = value;
                this.RaisePropertyChanged("ExciseType_INSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=54)]
        public System.Nullable<decimal> MaximumRetailPrice_IN {
            get {
                return this.maximumRetailPrice_INField;
            }
            set {
                this.maximumRetailPrice_INField = value;
                this.RaisePropertyChanged("MaximumRetailPrice_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaximumRetailPrice_INSpecified {
            get {
                return this.maximumRetailPrice_INFieldSpecified;
            }
            set {
                this.maximumRetailPrice_INFieldSpecified = value;
                this.RaisePropertyChanged("MaximumRetailPrice_INSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=55)]
        public AxdEntityKey_LogisticsPostalAddress PostalAddress_IN {
            get {
                return this.postalAddress_INField;
            }
            set {
                this.postalAddress_INField = value;
                this.RaisePropertyChanged("PostalAddress_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=56)]
        public string SalesTaxFormTypes_IN {
            get {
                return this.salesTaxFormTypes_INField;
            }
            set {
                this.salesTaxFormTypes_INField = value;
                this.RaisePropertyChanged("SalesTaxFormTypes_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=57)]
        public string ServiceCodeTable_IN {
            get {
                return this.serviceCodeTable_INField;
            }
            set {
                this.serviceCodeTable_INField = value;
                this.RaisePropertyChanged("ServiceCodeTable_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=58)]
        public string TaxInventVATCommodityCodeId_IN {
            get {
                return this.taxInventVATCommodityCodeId_INField;
            }
            set {
                this.taxInventVATCommodityCodeId_INField = value;
                this.RaisePropertyChanged("TaxInventVATCommodityCodeId_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=59)]
        public string TCSGroup_IN {
            get {
                return this.tCSGroup_INField;
            }
            set {
                this.tCSGroup_INField = value;
                this.RaisePropertyChanged("TCSGroup_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=60)]
        public string TDSGroup_IN {
            get {
                return this.tDSGroup_INField;
            }
            set {
                this.tDSGroup_INField = value;
                this.RaisePropertyChanged("TDSGroup_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=61)]
        public System.Nullable<long> WarehouseLocation_IN {
            get {
                return this.warehouseLocation_INField;
            }
            set {
                this.warehouseLocation_INField = value;
                this.RaisePropertyChanged("WarehouseLocation_IN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WarehouseLocation_INSpecified {
            get {
                return this.warehouseLocation_INFieldSpecified;
            }
            set {
                this.warehouseLocation_INFieldSpecified = value;
                this.RaisePropertyChanged("WarehouseLocation_INSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=62)]
        public System.Nullable<decimal> SRFEstimatedQty {
            get {
                return this.sRFEstimatedQtyField;
            }
            set {
                this.sRFEstimatedQtyField = value;
                this.RaisePropertyChanged("SRFEstimatedQty");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SRFEstimatedQtySpecified {
            get {
                return this.sRFEstimatedQtyFieldSpecified;
            }
            set {
                this.sRFEstimatedQtyFieldSpecified = value;
                this.RaisePropertyChanged("SRFEstimatedQtySpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("InventDim", Order=63)]
        public AxdEntity_InventDim[] InventDim {
            get {
                return this.inventDimField;
            }
            set {
                this.inventDimField = value;
                this.RaisePropertyChanged("InventDim");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string @class {
            get {
                return this.classField;
            }
            set {
                this.classField = value;
                this.RaisePropertyChanged("class");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public AxdEnum_AxdEntityAction action {
            get {
                return this.actionField;
            }
            set {
                this.actionField = value;
                this.RaisePropertyChanged("action");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool actionSpecified {
            get {
                return this.actionFieldSpecified;
            }
            set {
                this.actionFieldSpecified = value;
                this.RaisePropertyChanged("actionSpecified");
            }
        }
        
        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
