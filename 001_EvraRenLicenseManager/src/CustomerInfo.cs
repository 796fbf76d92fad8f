/*
 * Holds the contact details entered for a license application and serializes them through its
 * DataMember properties. Each Is...Valid method checks one field or pair of fields, IsValid
 * requires all of them, and ToString renders the fields as labelled lines.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace EvraRen.LicenseManager {
    /// <summary>
    /// Serializable container class of user information provided for license application.
    /// </summary>
    [DataContract]
    public class CustomerInfo {
        [DataMember]
        public string CustomerName { get; set; }

        [DataMember]
        public string CompanyName { get; set; }

        [DataMember]
        public string PhoneCode { get; set; }

        [DataMember]
        public string PhoneNumber { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string Notes { get; set; }

        public bool IsCustomerNameValid() => !string.IsNullOrWhiteSpace(CustomerName);

        public bool IsCompanyNameValid() => !string.IsNullOrWhiteSpace(CompanyName);

        /// <summary>
        /// Valid only when both the code and the number are non-blank.
        /// </summary>
        public bool IsPhoneNumberValid() => !string.IsNullOrWhiteSpace(PhoneCode)
                                            && !string.IsNullOrWhiteSpace(PhoneNumber);

        /// <summary>
        /// The blank check runs first, so Contains never sees null; any '@' anywhere passes, e.g.
        /// "a@".
        /// </summary>
        public bool IsEmailValid() => !string.IsNullOrWhiteSpace(Email) && Email.Contains('@');

        /// <summary>
        /// Notes is never checked, so it may stay empty.
        /// </summary>
        public bool IsValid() => IsCustomerNameValid()
                                 && IsCompanyNameValid()
                                 && IsPhoneNumberValid()
                                 && IsEmailValid();

        public override string ToString() {
            // Null fields concatenate as empty text, so every label still appears, and the text
            // ends with a newline.
            return "Customer Info:      " + Environment.NewLine
                    + " - Customer Name:   " + CustomerName + Environment.NewLine
                    + " - Company Name:    " + CompanyName + Environment.NewLine
                    + " - Phone Code:      " + PhoneCode + Environment.NewLine
                    + " - Phone Number:    " + PhoneNumber + Environment.NewLine
                    + " - Email:           " + Email + Environment.NewLine
                    + " - Notes:           " + Notes + Environment.NewLine;
        }
    }
}
