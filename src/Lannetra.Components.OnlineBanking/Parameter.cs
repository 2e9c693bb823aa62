using DDBAC.Net;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// Represents a parameter supplied by the bank.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.Parameter")]
    [Guid("7F4C9EF2-FF46-4A5F-AA59-0829DB69005F")]
    public class Parameter : BaseObject, IParameter
    {
        private BACContactParameter bacParameter;

        /// <summary>
        /// With false, bacParameter stays null until BacParameter is set. Until then every property
        /// below throws NullReferenceException.
        /// </summary>
        internal Parameter(bool createInternalObject)
        {
            if (createInternalObject)
            {
                bacParameter = new BACContactParameter();
            }
        }


        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <value>
        /// The default value.
        /// </value>
        public string DefaultValue
        {
            // Read-only for callers; there is no setter here.
            get { return bacParameter.DefaultValue; }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value
        {
            get { return bacParameter.Value; }
            // Value is the only property with a public setter, so COM clients can change nothing
            // else.
            set { bacParameter.Value = value; }
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string ID
        {
            get
            {
                return bacParameter.ID;
            }
            internal set
            {
                bacParameter.ID = value;
            }
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>
        /// The label.
        /// </value>
        public string Label
        {
            get
            {
                return bacParameter.Label;
            }
            internal set
            {
                bacParameter.Label = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is mandatory.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is mandatory; otherwise, <c>false</c>.
        /// </value>
        public bool IsMandatory
        {
            get
            {
                return bacParameter.IsMandatory;
            }
            internal set
            {
                bacParameter.IsMandatory = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid
        {
            // Evaluated on every read, so it reflects the current Value.
            get { return bacParameter.IsValid(); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisible
        {
            get { return bacParameter.IsVisible; }
            internal set { bacParameter.IsVisible = value; }
        }

        /// <summary>
        /// Gets or sets the minimum length.
        /// </summary>
        /// <value>
        /// The minimum length.
        /// </value>
        public int MinLength
        {
            get
            {
                return bacParameter.MinLength;
            }
            internal set
            {
                bacParameter.MinLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum length.
        /// </summary>
        /// <value>
        /// The maxmum length.
        /// </value>
        public int MaxLength
        {
            get
            {
                return bacParameter.MaxLength;
            }
            internal set
            {
                bacParameter.MaxLength = value;
            }
        }

        /// <summary>
        /// Assigning replaces every property at once, because the properties read through this
        /// object and copy nothing.
        /// </summary>
        internal BACContactParameter BacParameter
        {
            get { return bacParameter; }
            set { bacParameter = value; }
        }
    }
}
