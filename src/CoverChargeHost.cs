using FenveVik.Data.Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

/// <summary>
/// Cache of products keyed by ToKey() (the product code), synchronised with other tills on the
/// cover charge channel the same way as ItemCache, without the broadcast clear.
/// </summary>
internal sealed class CoverChargeHost : ICoverChargeHost
{
    private readonly SortedList<string, AlertRequest> requests = new SortedList<string, AlertRequest>();
    private string directory;
    private string file;
    private SettingsBroadcaster session;
    private System.Threading.Timer timer;
    private int cycle;
    private volatile bool stopped;
    private CoverChargeHandler onChanged;

    public CoverChargeHost()
    {
    }

    /// <summary>
    /// Returns false when the key is already present. Only a Dirty request is announced as an add.
    /// </summary>
    public bool TryAddCoverCharge(AlertRequest value)
    {
        bool added = false;
        SortedList<string, AlertRequest> requests = this.requests;
        lock (requests)
        {
            if (!this.requests.ContainsKey(value.ToKey()))
            {
                if (value.Dirty)
                {
                    value.Dirty = false;
                    this.notify(value, DBActions.add);
                }
                this.requests.Add(value.ToKey(), value);
                added = true;
            }
        }
        return added;
    }

    /// <summary>
    /// Removes the request locally and broadcasts the removal. Returns false, without broadcasting,
    /// when the key is not present.
    /// </summary>
    public bool TryRemoveCoverCharge(AlertRequest value)
    {
        bool removed = false;
        SortedList<string, AlertRequest> requests = this.requests;
        lock (requests)
        {
            if (this.requests.ContainsKey(value.ToKey()))
            {
                this.requests.Remove(value.ToKey());
                this.notify(value, DBActions.remove);
                removed = true;
            }
        }
        return removed;
    }

    public AlertRequest FindCoverCharge(string gid)
    {
        SortedList<string, AlertRequest> requests = this.requests;
        lock (requests)
        {
            if (this.requests.ContainsKey(gid))
            {
                return this.requests[gid];
            }
        }
        return null;
    }

    public List<AlertRequest> Snapshot()
    {
        List<AlertRequest> list;
        SortedList<string, AlertRequest> requests = this.requests;
        lock (requests)
        {
            list = new List<AlertRequest>(this.requests.Values);
        }
        return list;
    }

    /// <summary>
    /// No product refers to an option, so there is nothing to update.
    /// </summary>
    public void SetPayment(ModifierOption value)
    {
    }

    /// <summary>
    /// Has no caller; there is nothing to update.
    /// </summary>
    public void SetGratuity(ValueEntry value)
    {
    }

    public void AddCoverChargeHandler(CoverChargeHandler onChanged)
    {
        this.onChanged += onChanged;
    }

    public void RemoveCoverChargeHandler(CoverChargeHandler onChanged)
    {
        this.onChanged -= onChanged;
    }

    /// <summary>
    /// Must run before use. The first one-shot tick fires one second after connecting.
    /// </summary>
    public void ConnectCoverCharge(string directory, SettingsBroadcaster session)
    {
        this.directory = directory;
        this.file = this.directory + "covercharge.lst";
        this.session = session;
        this.timer = new System.Threading.Timer(new TimerCallback(this.tick), null, 1000, Timeout.Infinite);
        this.cycle = 0;
        this.stopped = false;
    }

    /// <summary>
    /// Stops the timer and saves. It does not empty the list.
    /// </summary>
    public void CloseCoverCharge()
    {
        this.stopped = true;
        this.timer.Change(Timeout.Infinite, Timeout.Infinite);
        this.save();
    }

    /// <summary>
    /// With reset false, fetches the file from a peer before loading it.
    /// </summary>
    public void LoadCoverCharge(bool reset)
    {
        if (!reset)
        {
            string request = string.Concat(new object[] { StringTable.qz(-445527359), this.session.GetSourceName(), StringTable.qz(-445527317), this.session.GetSessionId() });
            if (this.session.SendCoverChargeText(request, true))
            {
                FileReceiver.ReceiveFile(this.file, this.session.GetSessionId());
            }
        }
        this.load();
    }

    private void notify(AlertRequest value, DBActions action)
    {
        value.DbAction = action;
        this.session.ApplyCoverCharge(value);
        value.DbAction = DBActions.none;
    }

    /// <summary>
    /// Broadcasts each request edited locally since the last tick as an update, then clears its Dirty
    /// flag.
    /// </summary>
    private void sendEdits()
    {
        List<AlertRequest> list = this.Snapshot();
        foreach (AlertRequest request in list)
        {
            if (request.Dirty)
            {
                request.Dirty = false;
                this.notify(request, DBActions.update);
            }
        }
    }

    /// <summary>
    /// Applies queued remote changes. Duplicates and unknown keys are ignored, but handlers are
    /// still called.
    /// </summary>
    private void apply()
    {
        AlertRequest request = this.session.GetCoverCharge();
        while (request != null)
        {
            switch (request.DbAction)
            {
                case DBActions.add:
                    lock (this.requests)
                    {
                        if (!this.requests.ContainsKey(request.ToKey()))
                        {
                            request.DbAction = DBActions.none;
                            this.requests.Add(request.ToKey(), request);
                        }
                    }
                    break;

                case DBActions.update:
                    lock (this.requests)
                    {
                        if (this.requests.ContainsKey(request.ToKey()))
                        {
                            request.DbAction = DBActions.none;
                            // Updates the existing instance in place so references already held
                            // stay valid.
                            this.requests[request.ToKey()].CopyFrom(request);
                        }
                    }
                    break;

                case DBActions.remove:
                    lock (this.requests)
                    {
                        if (this.requests.ContainsKey(request.ToKey()))
                        {
                            request.DbAction = DBActions.none;
                            this.requests.Remove(request.ToKey());
                        }
                    }
                    break;
            }
            if (this.onChanged != null)
            {
                this.onChanged(request);
            }
            request = this.session.GetCoverCharge();
        }
    }

    /// <summary>
    /// Handles file requests by saving and then sending the file.
    /// </summary>
    private void decodeMessages()
    {
        string message = this.session.GetCoverChargeText();
        while (message != null)
        {
            SortedList list = KeyValueParser.ParseKeyValues(message);
            int index = list.IndexOfKey(StringTable.qz(-445527304));
            if (index > -1)
            {
                string command = list.GetByIndex(index) as string;
                if (command.Equals(StringTable.qz(-445527306)))
                {
                    this.save();
                    string host = list[StringTable.qz(-445527417)] as string;
                    int port = Convert.ToInt32(list[StringTable.qz(-445527401)] as string);
                    FileSender.SendFile(this.file, host, port);
                }
            }
            message = this.session.GetCoverChargeText();
        }
    }

    /// <summary>
    /// One-second tick. Errors are swallowed and the timer is re-armed until the store is
    /// stopped. A save happens every 60 ticks, and on the next tick after one that failed.
    /// </summary>
    private void tick(object state)
    {
        try
        {
            this.sendEdits();
            this.apply();
            this.decodeMessages();
            this.cycle++;
            if (this.cycle >= 60)
            {
                this.save();
                this.cycle = 0;
            }
        }
        catch
        {
        }
        if (!this.stopped)
        {
            this.timer.Change(1000, Timeout.Infinite);
        }
    }

    /// <summary>
    /// One line per record. Duplicate keys are skipped. If there is no file, the list starts
    /// empty.
    /// </summary>
    private void load()
    {
        if (!Directory.Exists(this.directory))
        {
            Directory.CreateDirectory(this.directory);
        }
        if (File.Exists(this.file))
        {
            StreamReader reader = File.OpenText(this.file);
            try
            {
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    AlertRequest value = new AlertRequest();
                    value.Deserialize(line);
                    this.TryAddCoverCharge(value);
                }
            }
            finally
            {
                reader.Close();
                reader.Dispose();
            }
        }
        else
        {
            this.buildDefaults();
        }
    }

    /// <summary>
    /// Rewrites the file from a snapshot, one save at a time.
    /// </summary>
    private void save()
    {
        if (!Directory.Exists(this.directory))
        {
            Directory.CreateDirectory(this.directory);
        }
        lock (this.requests)
        {
            StreamWriter writer = File.CreateText(this.file);
            try
            {
                List<AlertRequest> list = this.Snapshot();
                foreach (AlertRequest request in list)
                {
                    writer.WriteLine(request.Serialize());
                }
            }
            finally
            {
                writer.Close();
                writer.Dispose();
            }
        }
    }

    private void buildDefaults()
    {
    }
}
