using FenveVik.Data.Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

/// <summary>
/// Cache of category and route entries keyed by ToKey(), synchronised with other tills on the
/// gratuity channel the same way as ItemCache, without the broadcast clear.
/// </summary>
internal sealed class GratuityHost : IGratuityHost
{
    private readonly SortedList<string, ValueEntry> entries = new SortedList<string, ValueEntry>();
    private string directory;
    private string file;
    private SettingsBroadcaster session;
    private System.Threading.Timer timer;
    private int cycle;
    private volatile bool stopped;
    private GratuityHandler onChanged;

    public GratuityHost()
    {
    }

    /// <summary>
    /// Returns false when the key is already present. Only a Dirty entry is announced as an add.
    /// </summary>
    public bool TryAddGratuity(ValueEntry value)
    {
        bool added = false;
        SortedList<string, ValueEntry> entries = this.entries;
        lock (entries)
        {
            if (!this.entries.ContainsKey(value.ToKey()))
            {
                if (value.Dirty)
                {
                    value.Dirty = false;
                    this.notify(value, DBActions.add);
                }
                this.entries.Add(value.ToKey(), value);
                added = true;
            }
        }
        return added;
    }

    /// <summary>
    /// Removes the entry locally and broadcasts the removal. Returns false, without broadcasting,
    /// when the key is not present.
    /// </summary>
    public bool TryRemoveGratuity(ValueEntry value)
    {
        bool removed = false;
        SortedList<string, ValueEntry> entries = this.entries;
        lock (entries)
        {
            if (this.entries.ContainsKey(value.ToKey()))
            {
                this.entries.Remove(value.ToKey());
                this.notify(value, DBActions.remove);
                removed = true;
            }
        }
        return removed;
    }

    public ValueEntry FindGratuity(string gid)
    {
        SortedList<string, ValueEntry> entries = this.entries;
        lock (entries)
        {
            if (this.entries.ContainsKey(gid))
            {
                return this.entries[gid];
            }
        }
        return null;
    }

    public List<ValueEntry> Snapshot()
    {
        List<ValueEntry> list;
        SortedList<string, ValueEntry> entries = this.entries;
        lock (entries)
        {
            list = new List<ValueEntry>(this.entries.Values);
        }
        return list;
    }

    public void AddGratuityHandler(GratuityHandler onChanged)
    {
        this.onChanged += onChanged;
    }

    public void RemoveGratuityHandler(GratuityHandler onChanged)
    {
        this.onChanged -= onChanged;
    }

    /// <summary>
    /// Must run before use. The first one-shot tick fires one second after connecting.
    /// </summary>
    public void ConnectGratuity(string directory, SettingsBroadcaster session)
    {
        this.directory = directory;
        this.file = this.directory + "gratuity.lst";
        this.session = session;
        this.timer = new System.Threading.Timer(new TimerCallback(this.tick), null, 1000, Timeout.Infinite);
        this.cycle = 0;
        this.stopped = false;
    }

    /// <summary>
    /// Stops the timer and saves. It does not empty the list.
    /// </summary>
    public void CloseGratuity()
    {
        this.stopped = true;
        this.timer.Change(Timeout.Infinite, Timeout.Infinite);
        this.save();
    }

    /// <summary>
    /// With reset false, fetches the file from a peer before loading it.
    /// </summary>
    public void LoadGratuity(bool reset)
    {
        if (!reset)
        {
            string request = string.Concat(new object[] { StringTable.qz(-445527359), this.session.GetSourceName(), StringTable.qz(-445527317), this.session.GetSessionId() });
            if (this.session.SendGratuityText(request, true))
            {
                FileReceiver.ReceiveFile(this.file, this.session.GetSessionId());
            }
        }
        this.load();
    }

    private void notify(ValueEntry value, DBActions action)
    {
        value.DbAction = action;
        this.session.ApplyGratuity(value);
        value.DbAction = DBActions.none;
    }

    /// <summary>
    /// Broadcasts each entry edited locally since the last tick as an update, then clears its Dirty
    /// flag.
    /// </summary>
    private void sendEdits()
    {
        List<ValueEntry> list = this.Snapshot();
        foreach (ValueEntry entry in list)
        {
            if (entry.Dirty)
            {
                entry.Dirty = false;
                this.notify(entry, DBActions.update);
            }
        }
    }

    /// <summary>
    /// Applies queued remote changes. Duplicates and unknown keys are ignored, but handlers are
    /// still called.
    /// </summary>
    private void apply()
    {
        ValueEntry entry = this.session.GetGratuity();
        while (entry != null)
        {
            switch (entry.DbAction)
            {
                case DBActions.add:
                    lock (this.entries)
                    {
                        if (!this.entries.ContainsKey(entry.ToKey()))
                        {
                            entry.DbAction = DBActions.none;
                            this.entries.Add(entry.ToKey(), entry);
                        }
                    }
                    break;

                case DBActions.update:
                    lock (this.entries)
                    {
                        if (this.entries.ContainsKey(entry.ToKey()))
                        {
                            entry.DbAction = DBActions.none;
                            // Updates the existing instance in place so references already held
                            // stay valid.
                            this.entries[entry.ToKey()].CopyFrom(entry);
                        }
                    }
                    break;

                case DBActions.remove:
                    lock (this.entries)
                    {
                        if (this.entries.ContainsKey(entry.ToKey()))
                        {
                            entry.DbAction = DBActions.none;
                            this.entries.Remove(entry.ToKey());
                        }
                    }
                    break;
            }
            if (this.onChanged != null)
            {
                this.onChanged(entry);
            }
            entry = this.session.GetGratuity();
        }
    }

    /// <summary>
    /// Handles file requests by saving and then sending the file.
    /// </summary>
    private void decodeMessages()
    {
        string message = this.session.GetGratuityText();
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
            message = this.session.GetGratuityText();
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
                    ValueEntry value = new ValueEntry();
                    value.Deserialize(line);
                    this.TryAddGratuity(value);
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
        lock (this.entries)
        {
            StreamWriter writer = File.CreateText(this.file);
            try
            {
                List<ValueEntry> list = this.Snapshot();
                foreach (ValueEntry entry in list)
                {
                    writer.WriteLine(entry.Serialize());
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
