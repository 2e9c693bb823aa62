/*
 * Loads contacts from an XML string into Contact wrappers and keeps them in the inherited list. It
 * finds them by identity rules that depend on the security type, and writes them back as one XML
 * document.
 */
using DDBAC.Net;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Lannetra.Components.OnlineBanking
{
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.Contacts")]
    [Guid("64B2E2E1-2B9F-11D7-A866-905E2AA3DD33")]
    public class Contacts : BaseObjects, IContacts
    {
        internal Contacts() { }

        internal Contacts(string xml)
        {
            // The library's contact manager is started before parsing. A null parse result leaves
            // the collection empty.
            BAContactBase.InitializeAndRunContactManager();
            var cList = BAContactBase.ParseContactsFromString(xml);

            if (cList != null)
            {
                foreach (BAContactBase c in cList)
                    base.Add(new Contact(c));
            }
        }

        public int Count { get { return GetBaseObjects.Count; } }

        public void Add(Contact contact)
        {
            base.Add(contact);
        }

        public bool Delete(Contact contact)
        {
            // Deletes through the library only: the Contact stays in this collection, so Count is
            // unchanged.
            return BAContactBase.DeleteContact(contact.BaContact);
        }

        public Contact GetContact(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException("index", index, "index must be in interval [0," + Count.ToString() + "]");
            }

            return (Contact)GetItem(index);
        }

        public Contact FindContact(Contact contact)
        {
            foreach (Contact c in GetBaseObjects)
            {
                // PIN/TAN contacts match on user ID plus bank code, and all others on customer ID
                // alone. The first match in list order wins.
                if (c.SecurityType == SecurityMediaType.PinTan)
                {
                    if ((c.UserId == contact.UserId) && (c.Bankcode == contact.Bankcode))
                    {
                        return c;
                    }
                }
                else if (c.CustomerId == contact.CustomerId)
                {
                    return c;
                }
            }

            return null;
        }

        public Contact FindContact(string UserId, string bankcode, SecurityMediaType mediaType)
        {
            foreach (Contact c in GetBaseObjects)
            {
                // Only contacts of the requested media type are considered. For types other than
                // PIN/TAN, the UserId argument is compared with CustomerId.
                if (c.SecurityType.Equals(mediaType))
                {
                    if (c.SecurityType == SecurityMediaType.PinTan)
                    {
                        if ((c.UserId == UserId) && (c.Bankcode == bankcode))
                        {
                            return c;
                        }
                    }
                    else if (c.CustomerId == UserId)
                    {
                        return c;
                    }
                }
            }

            return null;
        }

        public string GetContactsAsXml()
        {
            StringBuilder sb = new StringBuilder();
            // Each contact's SaveToXml output goes inside one LANNETRA_BANKING root. An empty
            // collection still yields the declaration and an empty root element.
            sb.AppendLine("<?xml version=\"1.0\" ?>");
            sb.AppendLine("<LANNETRA_BANKING>");

            if (GetBaseObjects != null)
            {
                foreach (Contact con in GetBaseObjects)
                {
                    sb.AppendLine(con.BaContact.SaveToXml());
                }
            }

            sb.AppendLine("</LANNETRA_BANKING>");

            return sb.ToString();
        }
    }
}
