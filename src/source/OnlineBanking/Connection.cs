/*
 * Builds one library connection from a contact and a PIN on each Connect call, then answers
 * connection state and bank notices from it.
 */
using DDBAC.Net;
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.Connection")]
    [Guid("7FA5E664-2B9D-11D7-A866-905E2AA3DD33")]
    public class Connection : IConnection
    {
        internal BAConnection BAConnection { get; private set; }
        private string simulationFile;

        public bool Connect(Contact contact, string pin, IntPtr parentWindow)
        {
            if (contact != null)
            {
                BAConnection = new BAConnection(contact.BaContact, pin);
                // The simulation file is copied only here, so changing SimulationFile after
                // Connect affects the next Connect, not the open connection.
                BAConnection.SimulationFile = simulationFile;
                BAConnection.Connect(parentWindow);
                return IsConnected();
            }

            // A null contact leaves any earlier BAConnection in place and returns false.
            return false;
        }

        public bool IsConnected()
        {
            // False until Connect has built a connection, since BAConnection starts as null.
            return BAConnection != null && BAConnection.IsConnected();
        }

        public bool Disconnect()
        {
            return BAConnection != null && BAConnection.Disconnect();
        }

        public string BankNotices
        {
            get
            {
                // There is no null check: reading this before Connect has built a connection
                // throws NullReferenceException.
                return BAConnection.BankNotices;
            }
        }

        public string SimulationFile
        {
            get
            {
                return simulationFile;
            }
            set
            {
                simulationFile = value;
            }
        }
    }
}
