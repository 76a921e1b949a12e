/*
 * Holds CartItem entries keyed by GetNote() in a sorted list, mirrors them with peers over a
 * SettingsBroadcaster session, and persists them to a text file with one serialized item per line.
 * ConnectReceipt sets the path, session and timer and has to precede the other calls. LoadReceipt
 * may first pull a peer's copy of the file. Once a second the timer thread pushes local edits,
 * applies queued remote changes, handles text commands and, on every sixtieth tick, saves. The
 * list object is the lock for all access.
 */
using FenveVik.Data.Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

internal sealed class RowCache : IReceiptHost
{
    private readonly SortedList<string, CartItem> items = new SortedList<string, CartItem>();
    private string directory;
    private string file;
    private SettingsBroadcaster session;
    private System.Threading.Timer timer;
    private int cycle;
    /// <summary>
    /// Volatile so that a write by CloseReceipt is seen by the timer thread; true means the timer
    /// is not re-armed.
    /// </summary>
    private volatile bool stopped;
    private ReceiptHandler onChanged;

    public RowCache()
    {
    }

    /// <summary>
    /// Only a new note is stored; a duplicate gives false, goes unbroadcast and keeps its Dirty
    /// flag. A Dirty item is sent as an add and its flag cleared, which keeps sendEdits from also
    /// sending an update for it.
    /// </summary>
    public bool TryAddReceipt(CartItem value)
    {
        bool added = false;
        SortedList<string, CartItem> items = this.items;
        lock (items)
        {
            if (!this.items.ContainsKey(value.GetNote()))
            {
                if (value.Dirty)
                {
                    value.Dirty = false;
                    this.notify(value, DBActions.add);
                }
                this.items.Add(value.GetNote(), value);
                added = true;
            }
        }
        return added;
    }

    /// <summary>
    /// The key alone decides what is removed, so another object under the same note is the one
    /// dropped, while the argument is what peers are told about.
    /// </summary>
    public bool TryRemoveReceipt(CartItem value)
    {
        bool removed = false;
        SortedList<string, CartItem> items = this.items;
        lock (items)
        {
            if (this.items.ContainsKey(value.GetNote()))
            {
                this.items.Remove(value.GetNote());
                this.notify(value, DBActions.remove);
                removed = true;
            }
        }
        return removed;
    }

    public CartItem FindReceipt(string gid)
    {
        SortedList<string, CartItem> items = this.items;
        lock (items)
        {
            if (this.items.ContainsKey(gid))
            {
                return this.items[gid];
            }
        }
        return null;
    }

    public List<CartItem> Snapshot()
    {
        List<CartItem> list;
        SortedList<string, CartItem> items = this.items;
        lock (items)
        {
            list = new List<CartItem>(this.items.Values);
        }
        return list;
    }

    /// <summary>
    /// Peers are told while the lock is still held. A receiving cache's decodeMessages compares its
    /// command against that same table entry and, on a match, clears only its own list without
    /// replying.
    /// </summary>
    public void Clear()
    {
        SortedList<string, CartItem> items = this.items;
        lock (items)
        {
            this.items.Clear();
            this.sendClear();
        }
    }

    public void AddReceiptHandler(ReceiptHandler onChanged)
    {
        this.onChanged += onChanged;
    }

    public void RemoveReceiptHandler(ReceiptHandler onChanged)
    {
        this.onChanged -= onChanged;
    }

    public void ConnectReceipt(string directory, SettingsBroadcaster session)
    {
        this.directory = directory;
        this.file = this.directory + StringTable.qz(-445524970);
        this.session = session;
        this.timer = new System.Threading.Timer(new TimerCallback(this.tick), null, 1000, Timeout.Infinite);
        this.cycle = 0;
        this.stopped = false;
    }

    /// <summary>
    /// stopped goes true before the timer is cancelled, so a tick in progress will not re-arm it,
    /// and the closing save captures the final state.
    /// </summary>
    public void CloseReceipt()
    {
        this.stopped = true;
        this.timer.Change(Timeout.Infinite, Timeout.Infinite);
        this.save();
    }

    /// <summary>
    /// Unless reset is true, a request with the source name and session id is sent, and the file is
    /// received into the local path when the send succeeds. load then reads whatever file is there.
    /// </summary>
    public void LoadReceipt(bool reset)
    {
        if (!reset)
        {
            string request = string.Concat(new object[] { StringTable.qz(-445527359), this.session.GetSourceName(), StringTable.qz(-445527317), this.session.GetSessionId() });
            if (this.session.SendReceiptText(request, true))
            {
                FileReceiver.ReceiveFile(this.file, this.session.GetSessionId());
            }
        }
        this.load();
    }

    private void sendClear()
    {
        this.session.SendReceiptText(StringTable.qz(-445525124), false);
    }

    /// <summary>
    /// The action lives on the item only during ApplyReceipt; afterwards the cached item holds none
    /// again.
    /// </summary>
    private void notify(CartItem value, DBActions action)
    {
        value.DbAction = action;
        this.session.ApplyReceipt(value);
        value.DbAction = DBActions.none;
    }

    /// <summary>
    /// A snapshot keeps broadcasts outside the lock. Since Dirty is cleared before the send, an
    /// edit made during it re-flags the item for the next tick.
    /// </summary>
    private void sendEdits()
    {
        List<CartItem> list = this.Snapshot();
        foreach (CartItem item in list)
        {
            if (item.Dirty)
            {
                item.Dirty = false;
                this.notify(item, DBActions.update);
            }
        }
    }

    /// <summary>
    /// Empties the session's queue until GetReceipt returns null. Updates go through CopyFrom on
    /// the cached item so references to it stay valid, and DbAction is set to none only for a
    /// change that took effect.
    /// </summary>
    private void apply()
    {
        CartItem item = this.session.GetReceipt();
        while (item != null)
        {
            switch (item.DbAction)
            {
                case DBActions.add:
                    lock (this.items)
                    {
                        if (!this.items.ContainsKey(item.GetNote()))
                        {
                            item.DbAction = DBActions.none;
                            this.items.Add(item.GetNote(), item);
                        }
                    }
                    break;

                case DBActions.update:
                    lock (this.items)
                    {
                        if (this.items.ContainsKey(item.GetNote()))
                        {
                            item.DbAction = DBActions.none;
                            this.items[item.GetNote()].CopyFrom(item);
                        }
                    }
                    break;

                case DBActions.remove:
                    lock (this.items)
                    {
                        if (this.items.ContainsKey(item.GetNote()))
                        {
                            item.DbAction = DBActions.none;
                            this.items.Remove(item.GetNote());
                        }
                    }
                    break;
            }
            // Called for each received item outside the lock, including skipped ones, which keep
            // their original DbAction, as a remove for a note not present does.
            if (this.onChanged != null)
            {
                this.onChanged(item);
            }
            item = this.session.GetReceipt();
        }
    }

    private void decodeMessages()
    {
        string message = this.session.GetReceiptText();
        while (message != null)
        {
            SortedList list = KeyValueParser.ParseKeyValues(message);
            int index = list.IndexOfKey(StringTable.qz(-445527304));
            if (index > -1)
            {
                string command = list.GetByIndex(index) as string;
                if (command.Equals(StringTable.qz(-445527306)))
                {
                    // The save runs first so the sent file carries all changes applied so far. A
                    // missing port value becomes 0, while a non-numeric one throws, ending the
                    // tick with the remaining messages left for the next.
                    this.save();
                    string host = list[StringTable.qz(-445527417)] as string;
                    int port = Convert.ToInt32(list[StringTable.qz(-445527401)] as string);
                    FileSender.SendFile(this.file, host, port);
                }
                else if (command.Equals(StringTable.qz(-445525124)))
                {
                    lock (this.items)
                    {
                        this.items.Clear();
                    }
                }
            }
            message = this.session.GetReceiptText();
        }
    }

    /// <summary>
    /// Ticks every second. Exceptions are swallowed and the timer is re-armed until the cache is
    /// stopped. Saves every 60 ticks, and on the next tick after one that failed.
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
    /// Going through TryAddReceipt means the first line for a note wins and items already cached
    /// are kept. An empty file that exists leaves defaults unbuilt.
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
                    CartItem value = new CartItem();
                    value.Deserialize(line);
                    this.TryAddReceipt(value);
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
    /// Whole-file rewrite from a snapshot taken under the lock, which is held for the whole save.
    /// </summary>
    private void save()
    {
        if (!Directory.Exists(this.directory))
        {
            Directory.CreateDirectory(this.directory);
        }
        lock (this.items)
        {
            StreamWriter writer = File.CreateText(this.file);
            try
            {
                // Snapshot re-enters the lock this thread already holds, which C# locks allow.
                List<CartItem> list = this.Snapshot();
                foreach (CartItem item in list)
                {
                    writer.WriteLine(item.Serialize());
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
    /// Empty, so without a file the cache starts with no items.
    /// </summary>
    private void buildDefaults()
    {
    }
}
