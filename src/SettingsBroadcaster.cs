using System;
using System.Collections.Generic;
using System.Threading;
using FenveVik.Multicasting;

/// <summary>
/// A Multicast Handler Class for use with the Multicast Server.
/// (Note: allows clients to be able to find the master server).
/// </summary>
sealed class SettingsBroadcaster
{
    // private member variables
    private int _ipPort;
    /// <summary>
    /// Zero until Start is called; GetSessionId returns whatever Start was last given.
    /// </summary>
    private int _sessionId;
    private readonly MulticastListener _host;
    /// <summary>
    /// Created only by Start, so the Get* methods and Stop need Start to have run first.
    /// </summary>
    private MessageServer _server;
    private Timer client_UpdateTimer;
    /// <summary>
    /// Every access under a lock on this list goes through the lock, but the Apply* and Send*Text
    /// loops and Stop iterate it unlocked while the timer may add to it.
    /// </summary>
    private readonly List<MessageSender> _senders =
        new List<MessageSender>();

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="host">The parent MulticastListener object.</param>
    public SettingsBroadcaster(MulticastListener host)
    {
        this._host = host;
    }

    /// <summary>
    /// Retrieve the address of the multicast host.
    /// </summary>
    /// <returns></returns>
    public String GetSourceName()
    {
        return this._host.GetAddress();
    }

    /// <summary>
    /// Retrieve the ip port of the multicast server.
    /// </summary>
    /// <returns>Returns the ip port of the multicast server.</returns>
    public int GetIpPort()
    {
        return _ipPort;
    }

    /// <summary>
    /// Retrieve the session id passed when listening was started.
    /// </summary>
    /// <returns>Returns the session id.</returns>
    public int GetSessionId()
    {
        return _sessionId;
    }

    /// <summary>
    /// Finds a client in the senders list from the specified data.
    /// (Sometimes, there are cases where a client needs to be retrieved via the
    /// IP address and port number).
    /// </summary>
    /// <param name="msg">The multicast message object containing the client IP and port args.</param>
    /// <returns></returns>
    private MessageSender GetMessageSender(MulticastMessage msg)
    {
        lock (this._senders)
        {
            foreach (MessageSender mclt in this._senders)
            {
                // A sender matches only when both host and port match, so two clients on one
                // address with different ports get separate senders.
                if (mclt.Host().Equals(msg.IpAddress) &&
                    mclt.Port() == msg.IpPort)
                {
                    // Found a thread.
                    return mclt;
                }
            }
        }

        // Couldn't find client (not read yet).
        return null;
    }

    /// <summary>
    /// Retrieves a message sender via the multicast message data.
    /// </summary>
    /// <returns>Null if the multicast host is not listening.</returns>
    private MessageSender GetMessageSender()
    {
        // Only the latest message is looked at, so "the server" here means whichever host was
        // heard from last.
        MulticastMessage msg = _host.GetLatestMessage();
        if (msg != null)
        {
            return GetMessageSender(msg);
        }

        // Host is currently not listening...
        return null;
    }

    /// <summary>
    /// Returns the ip address from a specific data string.
    /// </summary>
    /// <param name="IpAddressFullLen">The string containing the encoded ip address.</param>
    /// <returns>The ip address decoded.</returns>
    private String GetIpFromString(String IpAddressFullLen)
    {
        // Keeps the text from the first "IP" onward, dropping any prefix; if "IP" is absent
        // IndexOf gives -1 and Substring throws.
        return IpAddressFullLen.Substring(
                IpAddressFullLen.IndexOf("IP"));
    }

    /// <summary>
    /// Event called when the timer has expired, so we can use a timer
    /// to make sure listeners are up to date with client info.
    /// </summary>
    private void TimerTick(Object state)
    {
        List<MulticastMessage> clients = null;

        try
        {
            // Any exception in this pass is swallowed so the timer keeps rearming.
            clients = _host.GetMessages();
            if (clients != null)
            {
                // Clients exists...
                foreach (MulticastMessage msg in clients)
                {
                    // A sender is created only for a host and port not already listed, which keeps
                    // the list free of duplicates.
                    if (GetMessageSender(msg) == null)
                    {
                        // No client, create client (try re-connect).
                        MessageSender mclt =
                            new MessageSender();

                        mclt.Initialize(msg.IpAddress, msg.IpPort);
                        lock (this._senders)
                        {
                            _senders.Add(mclt);
                        }
                    }
                }
            }
        }
        catch { }
        finally
        {
            // One-shot timer rearmed in finally: the next tick starts 1000 ms after this one ends,
            // so ticks never overlap.
            this.client_UpdateTimer.Change(1000, Timeout.Infinite);
        }
    }

    /// <summary>
    /// Start listening for multicast broadcasts on the specified port.
    /// </summary>
    /// <param name="ipPort">The multicast ip port to listen on.</param>
    /// <param name="sessionId">The session id.</param>
    public void Start(int ipPort, int sessionId)
    {
        // save the params.
        _ipPort = ipPort;
        _sessionId = sessionId;

        // create the server.
        _server = new MessageServer();
        // The receiving side is started before the timer so incoming data is queued from the first
        // tick on.
        _server.Start(_ipPort);

        // start a timer that manages the clients listening processes.
        // (ie. When the _host registers a new client, the thread will be
        // automatically updated).
        // Due time 1000 ms with an infinite period; TimerTick reschedules itself.
        this.client_UpdateTimer = new Timer(new TimerCallback(TimerTick), null, 1000, Timeout.Infinite);
    }

    /// <summary>
    /// Cancel all listeners and stop listening for broadcasts.
    /// </summary>
    public void Stop()
    {
        // Stops further ticks, though a tick already running may still add a sender after the
        // shutdown loop.
        this.client_UpdateTimer.Change(Timeout.Infinite, Timeout.Infinite);
        foreach (MessageSender clt in _senders)
        {
            // abort the sender.
            clt.Shutdown();
        }

        // Finally abort this client's listening process.
        this._server.Stop();
    }

    /// <summary>
    /// Updates the thread listener list by verifying with
    /// the host available clients.
    /// </summary>
    public void RemoveStaleSubscribers()
    {
        // Stale senders are collected first because removing from a list while enumerating it
        // throws.
        List<MessageSender> mclts =
            new List<MessageSender>();

        lock (this._senders)
        {
            // loop through clients view the listeners list to verify if a client
            // has gone offline (the thread must be terminated!).
            foreach (MessageSender mclt in _senders)
            {
                // A sender is stale when the host no longer holds a message for its host and port.
                if (_host.FindMessage(mclt.Host(),
                    mclt.Port()) == null)
                {
                    // No client, schedule for removal.
                    mclts.Add(mclt);
                }
            }

            foreach (MessageSender mclt in mclts)
            {
                // shut down this client.
                mclt.Shutdown();

                // remove this listener.
                _senders.Remove(mclt);
            }
        }
    }

    /// <summary>
    /// Broadcast a settings object to all listeners.
    /// </summary>
    /// <param name="data">The settings object.</param>
    public void ApplySettings(PricingRule data)
    {
        foreach (MessageSender mclt in _senders)
        {
            mclt.EnqueuePricingRule(data);
        }
    }

    /// <summary>
    /// Retrieve the next received settings object.
    /// </summary>
    /// <returns>The settings object if available, null otherwise.</returns>
    public PricingRule GetSettings()
    {
        return _server.DequeuePricingRule();
    }

    /// <summary>
    /// Sends settings text to the server(s).
    /// </summary>
    /// <param name="data">The data to send (String).</param>
    /// <param name="serverOnly">True, to send to the server only, false to send to everyone.</param>
    public bool SendSettingsText(String data, bool serverOnly)
    {
        // One-character prefix "D" tags settings text; each Send*Text uses its own prefix so
        // receivers can tell the kinds apart.
        data = "D" + data;
        // either broadcast to everyone or just the server
        if (serverOnly)
        {
            // With serverOnly, false means no message has been received yet, so nothing is sent.
            MessageSender mclt = GetMessageSender();
            if (mclt != null)
            {
                // Server is still active...
                mclt.EnqueueText(data);
            }
            else
            {
                return false;
            }
        }
        else
        {
            // With no listeners this sends nothing and still returns true.
            foreach (MessageSender mclt in _senders)
            {
                mclt.EnqueueText(data);
            }
        }
        return true;
    }

    /// <summary>
    /// Retrieves the next received settings text.
    /// </summary>
    /// <returns>The received text, null if there is none.</returns>
    public String GetSettingsText()
    {
        String text = _server.DequeuePricingRuleText();
        if (text != null)
        {
            // Received text is trimmed to start at "IP"; the same applies to every Get*Text
            // method.
            return GetIpFromString(text);
        }

        return null;
    }

    /// <summary>
    /// Broadcast a gratuity object to all listeners.
    /// </summary>
    /// <param name="data">The gratuity object.</param>
    public void ApplyGratuity(ValueEntry data)
    {
        foreach (MessageSender mclt in _senders)
        {
            mclt.EnqueueValueEntry(data);
        }
    }

    /// <summary>
    /// Retrieve the next received gratuity object.
    /// </summary>
    /// <returns>The gratuity object if available, null otherwise.</returns>
    public ValueEntry GetGratuity()
    {
        return _server.DequeueValueEntry();
    }

    /// <summary>
    /// Sends gratuity text to the server(s).
    /// </summary>
    /// <param name="data">The data to send (String).</param>
    /// <param name="serverOnly">True, to send to the server only, false to send to everyone.</param>
    public bool SendGratuityText(String data, bool serverOnly)
    {
        // Prefix "W" tags gratuity text.
        data = "W" + data;

        // either broadcast to everyone or just the server
        if (serverOnly)
        {
            MessageSender mclt = GetMessageSender();
            if (mclt != null)
            {
                // Server is still active...
                mclt.EnqueueText(data);
            }
            else
            {
                return false;
            }
        }
        else
        {
            foreach (MessageSender mclt in _senders)
            {
                mclt.EnqueueText(data);
            }
        }
        return true;
    }

    /// <summary>
    /// Retrieves the next received gratuity text.
    /// </summary>
    /// <returns>The received text, null if there is none.</returns>
    public String GetGratuityText()
    {
        String text = _server.DequeueValueEntryText();
        if (text != null)
        {
            return GetIpFromString(text);
        }

        return null;
    }

    /// <summary>
    /// Broadcast a payment object to all listeners.
    /// </summary>
    /// <param name="data">The payment object.</param>
    public void ApplyPayment(ModifierOption data)
    {
        foreach (MessageSender mclt in _senders)
        {
            mclt.EnqueueModifierOption(data);
        }
    }

    /// <summary>
    /// Retrieve the next received payment object.
    /// </summary>
    /// <returns>The payment object if available, null otherwise.</returns>
    public ModifierOption GetPayment()
    {
        return _server.DequeueModifierOption();
    }

    /// <summary>
    /// Sends payment text to the server(s).
    /// </summary>
    /// <param name="data">The data to send (String).</param>
    /// <param name="serverOnly">True, to send to the server only, false to send to everyone.</param>
    public bool SendPaymentText(String data, bool serverOnly)
    {
        // Prefix "T" tags payment text.
        data = "T" + data;

        // either broadcast to everyone or just the server
        if (serverOnly)
        {
            MessageSender mclt = GetMessageSender();
            if (mclt != null)
            {
                // Server is still active...
                mclt.EnqueueText(data);
            }
            else
            {
                return false;
            }
        }
        else
        {
            foreach (MessageSender mclt in _senders)
            {
                mclt.EnqueueText(data);
            }
        }
        return true;
    }

    /// <summary>
    /// Retrieves the next received payment text.
    /// </summary>
    /// <returns>The received text, null if there is none.</returns>
    public String GetPaymentText()
    {
        String text = _server.DequeueModifierOptionText();
        if (text != null)
        {
            return GetIpFromString(text);
        }

        return null;
    }

    /// <summary>
    /// Broadcast a cover charge object to all listeners.
    /// </summary>
    /// <param name="data">The cover charge object.</param>
    public void ApplyCoverCharge(AlertRequest data)
    {
        foreach (MessageSender mclt in _senders)
        {
            mclt.EnqueueAlertRequest(data);
        }
    }

    /// <summary>
    /// Retrieve the next received cover charge object.
    /// </summary>
    /// <returns>The cover charge object if available, null otherwise.</returns>
    public AlertRequest GetCoverCharge()
    {
        return _server.DequeueAlertRequest();
    }

    /// <summary>
    /// Sends cover charge text to the server(s).
    /// </summary>
    /// <param name="data">The data to send (String).</param>
    /// <param name="serverOnly">True, to send to the server only, false to send to everyone.</param>
    public bool SendCoverChargeText(String data, bool serverOnly)
    {
        // Prefix "B" tags cover charge text.
        data = "B" + data;

        // either broadcast to everyone or just the server
        if (serverOnly)
        {
            MessageSender mclt = GetMessageSender();
            if (mclt != null)
            {
                // Server is still active...
                mclt.EnqueueText(data);
            }
            else
            {
                return false;
            }
        }
        else
        {
            foreach (MessageSender mclt in _senders)
            {
                mclt.EnqueueText(data);
            }
        }
        return true;
    }

    /// <summary>
    /// Retrieves the next received cover charge text.
    /// </summary>
    /// <returns>The received text, null if there is none.</returns>
    public String GetCoverChargeText()
    {
        String text = _server.DequeueAlertRequestText();
        if (text != null)
        {
            return GetIpFromString(text);
        }

        return null;
    }

    /// <summary>
    /// Broadcast a receipt printer object to all listeners.
    /// </summary>
    /// <param name="data">The receipt printer object.</param>
    public void ApplyReceiptPrinter(GridCell data)
    {
        foreach (MessageSender mclt in _senders)
        {
            mclt.EnqueueGridCell(data);
        }
    }

    /// <summary>
    /// Retrieve the next received receipt printer object.
    /// </summary>
    /// <returns>The receipt printer object if available, null otherwise.</returns>
    public GridCell GetReceiptPrinter()
    {
        return _server.DequeueGridCell();
    }

    /// <summary>
    /// Sends receipt printer text to the server(s).
    /// </summary>
    /// <param name="data">The data to send (String).</param>
    /// <param name="serverOnly">True, to send to the server only, false to send to everyone.</param>
    public bool SendReceiptPrinterText(String data, bool serverOnly)
    {
        // Prefix "S" tags receipt printer text.
        data = "S" + data;

        // either broadcast to everyone or just the server
        if (serverOnly)
        {
            MessageSender mclt = GetMessageSender();
            if (mclt != null)
            {
                // Server is still active...
                mclt.EnqueueText(data);
            }
            else
            {
                return false;
            }
        }
        else
        {
            foreach (MessageSender mclt in _senders)
            {
                mclt.EnqueueText(data);
            }
        }
        return true;
    }

    /// <summary>
    /// Retrieves the next received receipt printer text.
    /// </summary>
    /// <returns>The received text, null if there is none.</returns>
    public String GetReceiptPrinterText()
    {
        String text = _server.DequeueGridCellText();
        if (text != null)
        {
            return GetIpFromString(text);
        }

        return null;
    }

    /// <summary>
    /// Broadcast a tax object to all listeners.
    /// </summary>
    /// <param name="data">The tax object.</param>
    public void ApplyTax(SaleOrder data)
    {
        foreach (MessageSender mclt in _senders)
        {
            mclt.EnqueueSaleOrder(data);
        }
    }

    /// <summary>
    /// Retrieve the next received tax object.
    /// </summary>
    /// <returns>The tax object if available, null otherwise.</returns>
    public SaleOrder GetTax()
    {
        return _server.DequeueSaleOrder();
    }

    /// <summary>
    /// Sends tax text to the server(s).
    /// </summary>
    /// <param name="data">The data to send (String).</param>
    /// <param name="serverOnly">True, to send to the server only, false to send to everyone.</param>
    public bool SendTaxText(String data, bool serverOnly)
    {
        // Tax, report, receipt and value texts use tag-style prefixes instead of single letters.
        data = "<tax>" + data;

        // either broadcast to everyone or just the server
        if (serverOnly)
        {
            MessageSender mclt = GetMessageSender();
            if (mclt != null)
            {
                // Server is still active...
                mclt.EnqueueText(data);
            }
            else
            {
                return false;
            }
        }
        else
        {
            foreach (MessageSender mclt in _senders)
            {
                mclt.EnqueueText(data);
            }
        }
        return true;
    }

    /// <summary>
    /// Retrieves the next received tax text.
    /// </summary>
    /// <returns>The received text, null if there is none.</returns>
    public String GetTaxText()
    {
        String text = _server.DequeueSaleOrderText();
        if (text != null)
        {
            return GetIpFromString(text);
        }

        return null;
    }

    /// <summary>
    /// Broadcast a report object to all listeners.
    /// </summary>
    /// <param name="data">The report object.</param>
    public void ApplyReport(Sale data)
    {
        foreach (MessageSender mclt in _senders)
        {
            mclt.EnqueueSale(data);
        }
    }

    /// <summary>
    /// Retrieve the next received report object.
    /// </summary>
    /// <returns>The report object if available, null otherwise.</returns>
    public Sale GetReport()
    {
        return _server.DequeueSale();
    }

    /// <summary>
    /// Sends report text to the server(s).
    /// </summary>
    /// <param name="data">The data to send (String).</param>
    /// <param name="serverOnly">True, to send to the server only, false to send to everyone.</param>
    public bool SendReportText(String data, bool serverOnly)
    {
        data = "<report>" + data;

        // either broadcast to everyone or just the server
        if (serverOnly)
        {
            MessageSender mclt = GetMessageSender();
            if (mclt != null)
            {
                // Server is still active...
                mclt.EnqueueText(data);
            }
            else
            {
                return false;
            }
        }
        else
        {
            foreach (MessageSender mclt in _senders)
            {
                mclt.EnqueueText(data);
            }
        }
        return true;
    }

    /// <summary>
    /// Retrieves the next received report text.
    /// </summary>
    /// <returns>The received text, null if there is none.</returns>
    public String GetReportText()
    {
        String text = _server.DequeueSaleText();
        if (text != null)
        {
            return GetIpFromString(text);
        }

        return null;
    }

    /// <summary>
    /// Broadcast a receipt object to all listeners.
    /// </summary>
    /// <param name="data">The receipt object.</param>
    public void ApplyReceipt(CartItem data)
    {
        foreach (MessageSender mclt in _senders)
        {
            mclt.EnqueueCartItem(data);
        }
    }

    /// <summary>
    /// Retrieve the next received receipt object.
    /// </summary>
    /// <returns>The receipt object if available, null otherwise.</returns>
    public CartItem GetReceipt()
    {
        return _server.DequeueCartItem();
    }

    /// <summary>
    /// Sends receipt text to the server(s).
    /// </summary>
    /// <param name="data">The data to send (String).</param>
    /// <param name="serverOnly">True, to send to the server only, false to send to everyone.</param>
    public bool SendReceiptText(String data, bool serverOnly)
    {
        data = "<receipt>" + data;

        // either broadcast to everyone or just the server
        if (serverOnly)
        {
            MessageSender mclt = GetMessageSender();
            if (mclt != null)
            {
                // Server is still active...
                mclt.EnqueueText(data);
            }
            else
            {
                return false;
            }
        }
        else
        {
            foreach (MessageSender mclt in _senders)
            {
                mclt.EnqueueText(data);
            }
        }
        return true;
    }

    /// <summary>
    /// Retrieves the next received receipt text.
    /// </summary>
    /// <returns>The received text, null if there is none.</returns>
    public String GetReceiptText()
    {
        String text = _server.DequeueCartItemText();
        if (text != null)
        {
            return GetIpFromString(text);
        }

        return null;
    }

    /// <summary>
    /// Broadcast a value object to all listeners.
    /// </summary>
    /// <param name="data">The value object.</param>
    public void ApplyValue(OrderLine data)
    {
        foreach (MessageSender mclt in _senders)
        {
            mclt.EnqueueOrderLine(data);
        }
    }

    /// <summary>
    /// Retrieve the next received value object.
    /// </summary>
    /// <returns>The value object if available, null otherwise.</returns>
    public OrderLine GetValue()
    {
        return _server.DequeueOrderLine();
    }

    /// <summary>
    /// Sends value text to the server(s).
    /// </summary>
    /// <param name="data">The data to send (String).</param>
    /// <param name="serverOnly">True, to send to the server only, false to send to everyone.</param>
    public bool SendValueText(String data, bool serverOnly)
    {
        data = "<value>" + data;

        // either broadcast to everyone or just the server
        if (serverOnly)
        {
            MessageSender mclt = GetMessageSender();
            if (mclt != null)
            {
                // Server is still active...
                mclt.EnqueueText(data);
            }
            else
            {
                return false;
            }
        }
        else
        {
            foreach (MessageSender mclt in _senders)
            {
                mclt.EnqueueText(data);
            }
        }
        return true;
    }

    /// <summary>
    /// Retrieves the next received value text.
    /// </summary>
    /// <returns>The received text, null if there is none.</returns>
    public String GetValueText()
    {
        String text = _server.DequeueOrderLineText();
        if (text != null)
        {
            return GetIpFromString(text);
        }

        return null;
    }
}
