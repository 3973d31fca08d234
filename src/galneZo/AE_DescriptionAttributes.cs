using System;

namespace galneZo
{
    /// <summary>
    /// Simple attribute class for storing String Values
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class DescriptionAttribute : Attribute
    {
        public string Description
        {
            get;
            set;
        }

        public DescriptionAttribute() : base()
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor, then stores the text.
        /// </summary>
        public DescriptionAttribute(string description)
            : this()
        {
            Description = description;
        }

        /// <summary>
        /// Returns null when the parameterless constructor was used and Description was never set.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }

    }

    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false)]
    public class DescriptiveEnumEnforcementAttribute : Attribute
    {
        /// <summary>
        /// Enum defining what action should occur when a value is found that
        /// does not have a Description Attribute associated with it.
        /// </summary>
        public enum EnforcementTypeEnum
        {
            /// <summary>Throw an exception</summary>
            ThrowException = 0,
            /// <summary>Default to standard ToString method</summary>
            DefaultToValue = 1
        }

        public EnforcementTypeEnum EnforcementType { get; set; }

        /// <summary>
        /// Without an argument the enforcement is DefaultToValue, not the enum's zero value
        /// ThrowException.
        /// </summary>
        public DescriptiveEnumEnforcementAttribute() : base()
        {
            EnforcementType = EnforcementTypeEnum.DefaultToValue;
        }

        /// <summary>
        /// The chained constructor first sets DefaultToValue; this one then overwrites it with the
        /// argument.
        /// </summary>
        public DescriptiveEnumEnforcementAttribute(EnforcementTypeEnum enforcementType)
            : this()
        {
            EnforcementType = enforcementType;
        }

    }//end class
}//end namespace
