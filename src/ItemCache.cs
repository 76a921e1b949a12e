/*
 * Keeps a key-sorted set of OrderLine entries, keyed by GetNote(), in step with peers through a
 * SettingsBroadcaster session, and saves them to a text file with one serialized entry per line.
 * ConnectValueHost must run first, because it sets the file path, session and timer that the other
 * members use. LoadValueHost may then fetch a peer's copy of the file before reading it. A
 * one-second timer thread sends local edits, applies incoming changes, answers text commands and
 * saves on every sixtieth tick. All access to the list locks the list object itself.
 */
using FenveVik.Data.Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

internal sealed class ItemCache : IValueHost
{
    private readonly SortedList<string, OrderLine> lines = new SortedList<string, OrderLine>();
    private string directory;
    private string file;
    private SettingsBroadcaster session;
    private System.Threading.Timer timer;
    private int cycle;
    /// <summary>
    /// CloseValueHost writes this and the timer thread reads it, hence volatile; once it is true,
    /// tick stops re-arming the timer.
    /// </summary>
    private volatile bool stopped;
    private ValueHandler onChanged;

    public ItemCache()
    {
    }

    /// <summary>
    /// Only a new note is stored; a duplicate returns false, is not broadcast and keeps its Dirty
    /// flag. A Dirty value is announced as an add with the flag cleared first, so sendEdits does
    /// not resend it as an update.
    /// </summary>
    public bool TryAddValue(OrderLine value)
    {
        bool added = false;
        SortedList<string, OrderLine> lines = this.lines;
        lock (lines)
        {
            if (!this.lines.ContainsKey(value.GetNote()))
            {
                if (value.Dirty)
                {
                    value.Dirty = false;
                    this.notify(value, DBActions.add);
                }
                this.lines.Add(value.GetNote(), value);
                added = true;
            }
        }
        return added;
    }

    /// <summary>
    /// Removal goes by note, so whatever entry holds that key is removed, even a different object,
    /// and peers receive the passed value as the removal.
    /// </summary>
    public bool TryRemoveValue(OrderLine value)
    {
        bool removed = false;
        SortedList<string, OrderLine> lines = this.lines;
        lock (lines)
        {
            if (this.lines.ContainsKey(value.GetNote()))
            {
                this.lines.Remove(value.GetNote());
                this.notify(value, DBActions.remove);
                removed = true;
            }
        }
        return removed;
    }

    public OrderLine FindValue(string gid)
    {
        SortedList<string, OrderLine> lines = this.lines;
        lock (lines)
        {
            if (this.lines.ContainsKey(gid))
            {
                return this.lines[gid];
            }
        }
        return null;
    }

    public List<OrderLine> Snapshot()
    {
        List<OrderLine> list;
        SortedList<string, OrderLine> lines = this.lines;
        lock (lines)
        {
            list = new List<OrderLine>(this.lines.Values);
        }
        return list;
    }

    /// <summary>
    /// Peers are told while the lock is still held. A receiving cache's decodeMessages compares its
    /// command against the same table entry and, on a match, clears only its own list without
    /// replying.
    /// </summary>
    public void Clear()
    {
        SortedList<string, OrderLine> lines = this.lines;
        lock (lines)
        {
            this.lines.Clear();
            this.sendClear();
        }
    }

    public void AddValueHandler(ValueHandler onChanged)
    {
        this.onChanged += onChanged;
    }

    public void RemoveValueHandler(ValueHandler onChanged)
    {
        this.onChanged -= onChanged;
    }

    public void ConnectValueHost(string directory, SettingsBroadcaster session)
    {
        this.directory = directory;
        this.file = this.directory + StringTable.qz(-445524981);
        this.session = session;
        this.timer = new System.Threading.Timer(new TimerCallback(this.tick), null, 1000, Timeout.Infinite);
        this.cycle = 0;
        this.stopped = false;
    }

    /// <summary>
    /// Setting stopped before cancelling the timer keeps a running tick from re-arming it, and the
    /// last save then writes the final state.
    /// </summary>
    public void CloseValueHost()
    {
        this.stopped = true;
        this.timer.Change(Timeout.Infinite, Timeout.Infinite);
        this.save();
    }

    /// <summary>
    /// With reset false, a request built from the source name and session id is sent, and the file
    /// is received into the local path only if the send reports success. In both cases load then
    /// reads whatever file exists.
    /// </summary>
    public void LoadValueHost(bool reset)
    {
        if (!reset)
        {
            string request = string.Concat(new object[] { StringTable.qz(-445527359), this.session.GetSourceName(), StringTable.qz(-445527317), this.session.GetSessionId() });
            if (this.session.SendValueText(request, true))
            {
                FileReceiver.ReceiveFile(this.file, this.session.GetSessionId());
            }
        }
        this.load();
    }

    private void sendClear()
    {
        this.session.SendValueText(StringTable.qz(-445525124), false);
    }

    /// <summary>
    /// DbAction holds the action only while ApplyValue runs, so the cached object is left with none
    /// afterwards.
    /// </summary>
    private void notify(OrderLine value, DBActions action)
    {
        value.DbAction = action;
        this.session.ApplyValue(value);
        value.DbAction = DBActions.none;
    }

    /// <summary>
    /// Works on a snapshot, so no lock is held while broadcasting. Because Dirty is cleared before
    /// the update goes out, an edit made meanwhile sets it again and is sent on the next tick.
    /// </summary>
    private void sendEdits()
    {
        List<OrderLine> list = this.Snapshot();
        foreach (OrderLine line in list)
        {
            if (line.Dirty)
            {
                line.Dirty = false;
                this.notify(line, DBActions.update);
            }
        }
    }

    /// <summary>
    /// Drains the session's queue until GetValue returns null. An update copies into the cached
    /// object rather than replacing it, so holders of that object see the change. DbAction is reset
    /// to none only when a change was applied.
    /// </summary>
    private void apply()
    {
        OrderLine line = this.session.GetValue();
        while (line != null)
        {
            switch (line.DbAction)
            {
                case DBActions.add:
                    lock (this.lines)
                    {
                        if (!this.lines.ContainsKey(line.GetNote()))
                        {
                            line.DbAction = DBActions.none;
                            this.lines.Add(line.GetNote(), line);
                        }
                    }
                    break;

                case DBActions.update:
                    lock (this.lines)
                    {
                        if (this.lines.ContainsKey(line.GetNote()))
                        {
                            line.DbAction = DBActions.none;
                            this.lines[line.GetNote()].CopyFrom(line);
                        }
                    }
                    break;

                case DBActions.remove:
                    lock (this.lines)
                    {
                        if (this.lines.ContainsKey(line.GetNote()))
                        {
                            line.DbAction = DBActions.none;
                            this.lines.Remove(line.GetNote());
                        }
                    }
                    break;
            }
            // The handler runs outside the lock for every received value, so a skipped one, such
            // as an add under a note already present, reaches it still carrying its original
            // DbAction.
            if (this.onChanged != null)
            {
                this.onChanged(line);
            }
            line = this.session.GetValue();
        }
    }

    private void decodeMessages()
    {
        string message = this.session.GetValueText();
        while (message != null)
        {
            SortedList list = KeyValueParser.ParseKeyValues(message);
            int index = list.IndexOfKey(StringTable.qz(-445527304));
            if (index > -1)
            {
                string command = list.GetByIndex(index) as string;
                if (command.Equals(StringTable.qz(-445527306)))
                {
                    // Saving first means the sent file includes everything applied so far. A
                    // missing port converts to 0, while a non-numeric one throws and ends this
                    // tick, leaving later messages for the next tick.
                    this.save();
                    string host = list[StringTable.qz(-445527417)] as string;
                    int port = Convert.ToInt32(list[StringTable.qz(-445527401)] as string);
                    FileSender.SendFile(this.file, host, port);
                }
                else if (command.Equals(StringTable.qz(-445525124)))
                {
                    lock (this.lines)
                    {
                        this.lines.Clear();
                    }
                }
            }
            message = this.session.GetValueText();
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
    /// Lines pass through TryAddValue, so a repeated note keeps the first entry and entries already
    /// in the list win over the file. An empty file that exists builds no defaults.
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
                    OrderLine value = new OrderLine();
                    value.Deserialize(line);
                    this.TryAddValue(value);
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
        lock (this.lines)
        {
            StreamWriter writer = File.CreateText(this.file);
            try
            {
                // Snapshot locks the same object again, which works because a thread can re-enter
                // a lock it already holds.
                List<OrderLine> list = this.Snapshot();
                foreach (OrderLine line in list)
                {
                    writer.WriteLine(line.Serialize());
                }
            }
            finally
            {
                writer.Close();
                writer.Dispose();
            }
        }
    }

    /// <summary>
    /// Nothing is added, so a missing file leaves the cache empty.
    /// </summary>
    private void buildDefaults()
    {
    }
}
