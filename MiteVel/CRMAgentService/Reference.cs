#pragma warning disable 1591

namespace MiteVel.CRMAgentService {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MediaDVDInfo", Namespace="http://schemas.datacontract.org/2004/07/MiteVel.VCAgent")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class MediaDVDInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private MiteVel.CRMAgentService.MediaType mediaTypeField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int nCountField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public MiteVel.CRMAgentService.MediaType mediaType {
            get {
                return this.mediaTypeField;
            }
            set {
                if ((this.mediaTypeField.Equals(value) != true)) {
                    this.mediaTypeField = value;
                    this.RaisePropertyChanged("mediaType");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int nCount {
            get {
                return this.nCountField;
            }
            set {
                if ((this.nCountField.Equals(value) != true)) {
                    this.nCountField = value;
                    this.RaisePropertyChanged("nCount");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DriveDataItem", Namespace="http://schemas.datacontract.org/2004/07/MiteVel.VCAgent")]
    public partial class DriveDataItem : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string driveNameField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private MiteVel.CRMAgentService.MediaState mediaStateIdField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private MiteVel.CRMAgentService.MediaType mediaTypeField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string driveName {
            get {
                return this.driveNameField;
            }
            set {
                if ((object.ReferenceEquals(this.driveNameField, value) != true)) {
                    this.driveNameField = value;
                    this.RaisePropertyChanged("driveName");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public MiteVel.CRMAgentService.MediaState mediaStateId {
            get {
                return this.mediaStateIdField;
            }
            set {
                if ((this.mediaStateIdField.Equals(value) != true)) {
                    this.mediaStateIdField = value;
                    this.RaisePropertyChanged("mediaStateId");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public MiteVel.CRMAgentService.MediaType mediaType {
            get {
                return this.mediaTypeField;
            }
            set {
                if ((this.mediaTypeField.Equals(value) != true)) {
                    this.mediaTypeField = value;
                    this.RaisePropertyChanged("mediaType");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="USBDriveDataItem", Namespace="http://schemas.datacontract.org/2004/07/MiteVel.VCAgent")]
    public partial class USBDriveDataItem : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string deviceNameField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string diskSpaceField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string driveNameField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool usableField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string deviceName {
            get {
                return this.deviceNameField;
            }
            set {
                if ((object.ReferenceEquals(this.deviceNameField, value) != true)) {
                    this.deviceNameField = value;
                    this.RaisePropertyChanged("deviceName");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string diskSpace {
            get {
                return this.diskSpaceField;
            }
            set {
                if ((object.ReferenceEquals(this.diskSpaceField, value) != true)) {
                    this.diskSpaceField = value;
                    this.RaisePropertyChanged("diskSpace");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string driveName {
            get {
                return this.driveNameField;
            }
            set {
                if ((object.ReferenceEquals(this.driveNameField, value) != true)) {
                    this.driveNameField = value;
                    this.RaisePropertyChanged("driveName");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool usable {
            get {
                return this.usableField;
            }
            set {
                if ((this.usableField.Equals(value) != true)) {
                    this.usableField = value;
                    this.RaisePropertyChanged("usable");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

#pragma warning restore 1591
