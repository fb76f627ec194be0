using System;

namespace MiteVel.ContactSony
{
    /// <summary>
    /// Wraps the shared ContactsInfo instance, so every creator returns the same object.
    /// </summary>
    class ContactsInfoCreater
    {
        /// <summary>
        /// Singleton instance of ContactsInfo class
        /// </summary>
        ContactsInfo contactInfoInst;

        /// <summary>
        /// ContactsInfoCreater constructor
        /// </summary>
        public ContactsInfoCreater() {
            // The instance is captured once, at construction.
            contactInfoInst = ContactsInfo.Instance;
        }

        /// <summary>
        /// Returns the singleton ContactsInfo object
        /// </summary>
        /// <returns> the ContactsInfo Object </returns>
        public ContactsInfo GetContactsInfo()
        {
            return contactInfoInst;
        }
    }
}
