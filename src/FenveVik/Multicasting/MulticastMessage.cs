using System;

using FenveVik.Data.Domain;

// ============================================================================

namespace FenveVik.Multicasting
{
    /// <summary>
    /// Serializable so it can be exchanged whole between terminals.
    /// </summary>
    [Serializable]
    sealed class MulticastMessage
    {
        /// <summary>
        /// Empty Constructor.
        /// </summary>
        public MulticastMessage() { }

        /// <summary>
        /// Represents the IP Address of the client.
        /// </summary>
        private string _ipAddress;
        /// <summary>
        /// Represents the IP Address of the client.
        /// </summary>
        public string IpAddress
        {
            // May be null if never set; GetMessageSender calls Equals on the sender's Host
            // with this value.
            get { return this._ipAddress; }
            set { this._ipAddress = value; }
        }

        /// <summary>
        /// Represents the IP Port of the client.
        /// </summary>
        private int _ipPort;
        /// <summary>
        /// Represents the IP port of the client.
        /// </summary>
        public int IpPort
        {
            // Compared together with IpAddress to find the matching sender.
            get { return this._ipPort; }
            set { this._ipPort = value; }
        }

        /// <summary>
        /// Represents the venue name of the multicast master.
        /// </summary>
        private string _venueName;
        /// <summary>
        /// Represents the venue name of the multicast master.
        /// </summary>
        public string VenueName
        {
            get { return this._venueName; }
            set { this._venueName = value; }
        }

        /// <summary>
        /// Represents the serial number of the client.
        /// </summary>
        private string _serialNumber;
        /// <summary>
        /// Represents the serial number of the client.
        /// </summary>
        public string SerialNumber
        {
            get { return this._serialNumber; }
            set { this._serialNumber = value; }
        }

        /// <summary>
        /// Represent the id of the multicast record.
        /// </summary>
        private string _id;
        /// <summary>
        /// Represent the id of the multicast record.
        /// </summary>
        public string Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// Represent the age of the multicast.
        /// </summary>
        private decimal _age;
        /// <summary>
        /// Represent the age of the multicast.
        /// </summary>
        public decimal Age
        {
            // A decimal value; its unit is not defined here.
            get { return this._age; }
            set { this._age = value; }
        }

        /// <summary>
        /// Flag that determines if the multi cast client is active.
        /// </summary>
        private bool _active;
        /// <summary>
        /// Flag that determines if the multi cast client is active.
        /// </summary>
        public bool Active
        {
            // A plain flag that is never checked when senders are matched or removed.
            get { return this._active; }
            set { this._active = value; }
        }
    }
}
