/*
 * Keeps a key-sorted set of SaleOrder entries, keyed by Key(), in step with peers through a
 * SettingsBroadcaster session, and saves them to a text file with one serialized entry per line.
 * ConnectTax sets the file path, session and timer and must come before the other calls. LoadTax
 * may then fetch a peer's file; it reads the file, or builds a fixed default set when none exists.
 * Each one-second tick sends local edits, applies incoming add, update and remove changes, and
 * serves file requests. Entries can be added and looked up here but not removed or cleared
 * locally; only incoming remove changes take them out.
 */
using FenveVik.Data.Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

internal sealed class RecordCache : ITaxHost
{
    /// <summary>
    /// Kept in key order, which is the order Snapshot returns and save writes. The list is also the
    /// lock object for every locked access.
    /// </summary>
    private readonly SortedList<string, SaleOrder> orders = new SortedList<string, SaleOrder>();
    private string directory;
    private string file;
    private SettingsBroadcaster session;
    private System.Threading.Timer timer;
    private int cycle;
    private volatile bool stopped;
    /// <summary>
    /// Invoked on the timer thread from apply, outside the lock, once per received change.
    /// </summary>
    private TaxHandler onChanged;

    public RecordCache()
    {
    }

    /// <summary>
    /// A duplicate key returns false and broadcasts nothing. A Dirty value is announced as an add
    /// and its flag cleared, so sendEdits will not also send it as an update.
    /// </summary>
    public bool TryAddTax(SaleOrder value)
    {
        bool added = false;
        SortedList<string, SaleOrder> orders = this.orders;
        lock (orders)
        {
            if (!this.orders.ContainsKey(value.Key()))
            {
                if (value.Dirty)
                {
                    value.Dirty = false;
                    this.notify(value, DBActions.add);
                }
                this.orders.Add(value.Key(), value);
                added = true;
            }
        }
        return added;
    }

    /// <summary>
    /// The key check and the read happen under one lock, so a remove applied on the timer thread
    /// cannot fall between them; null means no entry.
    /// </summary>
    public SaleOrder FindTax(string gid)
    {
        SortedList<string, SaleOrder> orders = this.orders;
        lock (orders)
        {
            if (this.orders.ContainsKey(gid))
            {
                return this.orders[gid];
            }
        }
        return null;
    }

    /// <summary>
    /// Copies the values under the lock into a new list in key order, so sendEdits and save can
    /// walk it while the cache keeps changing.
    /// </summary>
    public List<SaleOrder> Snapshot()
    {
        List<SaleOrder> list;
        SortedList<string, SaleOrder> orders = this.orders;
        lock (orders)
        {
            list = new List<SaleOrder>(this.orders.Values);
        }
        return list;
    }

    public void AddTaxHandler(TaxHandler onChanged)
    {
        this.onChanged += onChanged;
    }

    public void RemoveTaxHandler(TaxHandler onChanged)
    {
        this.onChanged -= onChanged;
    }

    public void ConnectTax(string directory, SettingsBroadcaster session)
    {
        this.directory = directory;
        this.file = this.directory + StringTable.qz(-445525240);
        this.session = session;
        // One-shot timer (no period). The callback re-arms it itself, so a slow tick can never
        // overlap the next one.
        this.timer = new System.Threading.Timer(new TimerCallback(this.tick), null, 1000, Timeout.Infinite);
        this.cycle = 0;
        this.stopped = false;
    }

    /// <summary>
    /// Stops the timer and writes the file one last time. A tick that has already started finishes
    /// without re-arming the timer, and its save waits for this one or this one for it.
    /// </summary>
    public void Close()
    {
        this.stopped = true;
        this.timer.Change(Timeout.Infinite, Timeout.Infinite);
        this.save();
    }

    /// <summary>
    /// Reset true skips asking a peer. Otherwise the request carries the source name and session
    /// id, and the file is received only when SendTaxText reports success; load runs in both cases.
    /// </summary>
    public void LoadTax(bool reset)
    {
        if (!reset)
        {
            string request = string.Concat(new object[] { StringTable.qz(-445527359), this.session.GetSourceName(), StringTable.qz(-445527317), this.session.GetSessionId() });
            if (this.session.SendTaxText(request, true))
            {
                FileReceiver.ReceiveFile(this.file, this.session.GetSessionId());
            }
        }
        this.load();
    }

    /// <summary>
    /// The action is set only around ApplyTax, so the cached order is back to none once the
    /// broadcast returns.
    /// </summary>
    private void notify(SaleOrder value, DBActions action)
    {
        value.DbAction = action;
        this.session.ApplyTax(value);
        value.DbAction = DBActions.none;
    }

    /// <summary>
    /// Iterates a snapshot, so no lock is held while broadcasting. Dirty is cleared before sending,
    /// so a change made during the broadcast is picked up on the next tick.
    /// </summary>
    private void sendEdits()
    {
        List<SaleOrder> list = this.Snapshot();
        foreach (SaleOrder order in list)
        {
            if (order.Dirty)
            {
                order.Dirty = false;
                // That entry's Dirty flag is cleared like any other, so a later edit to it is
                // still never sent from here.
                if (!order.Key().Equals(StringTable.qz(-445528246)))
                {
                    this.notify(order, DBActions.update);
                }
            }
        }
    }

    /// <summary>
    /// Drains GetTax until it returns null. Adds land only under a new key, updates copy into the
    /// cached object so existing references see them, and removes drop the key. DbAction returns to
    /// none only when the change took effect.
    /// </summary>
    private void apply()
    {
        SaleOrder order = this.session.GetTax();
        while (order != null)
        {
            switch (order.DbAction)
            {
                case DBActions.add:
                    lock (this.orders)
                    {
                        if (!this.orders.ContainsKey(order.Key()))
                        {
                            order.DbAction = DBActions.none;
                            this.orders.Add(order.Key(), order);
                        }
                    }
                    break;

                case DBActions.update:
                    lock (this.orders)
                    {
                        if (this.orders.ContainsKey(order.Key()))
                        {
                            order.DbAction = DBActions.none;
                            this.orders[order.Key()].CopyFrom(order);
                        }
                    }
                    break;

                case DBActions.remove:
                    lock (this.orders)
                    {
                        if (this.orders.ContainsKey(order.Key()))
                        {
                            order.DbAction = DBActions.none;
                            this.orders.Remove(order.Key());
                        }
                    }
                    break;
            }
            // Every received order reaches the handler, applied or not; a skipped one, such as an
            // update for an unknown key, still carries its original DbAction.
            if (this.onChanged != null)
            {
                this.onChanged(order);
            }
            order = this.session.GetTax();
        }
    }

    /// <summary>
    /// Only messages whose parsed pairs include the command key are acted on, and the file request
    /// is the only command handled; all other messages are read and dropped.
    /// </summary>
    private void decodeMessages()
    {
        string message = this.session.GetTaxText();
        while (message != null)
        {
            SortedList list = KeyValueParser.ParseKeyValues(message);
            int index = list.IndexOfKey(StringTable.qz(-445527304));
            if (index > -1)
            {
                string command = list.GetByIndex(index) as string;
                if (command.Equals(StringTable.qz(-445527306)))
                {
                    // The save comes first so the sent file reflects everything applied up to now.
                    // A missing port converts to 0; a non-numeric one throws, ending this tick,
                    // and the queue resumes on the next tick.
                    this.save();
                    string host = list[StringTable.qz(-445527417)] as string;
                    int port = Convert.ToInt32(list[StringTable.qz(-445527401)] as string);
                    FileSender.SendFile(this.file, host, port);
                }
            }
            message = this.session.GetTaxText();
        }
    }

    /// <summary>
    /// Called once a second. An exception stops the rest of that tick but is swallowed, and the
    /// timer is re-armed until Close. Sixty ticks give a save about once a minute; a save that
    /// failed is tried again on the next tick.
    /// </summary>
    private void tick(object state)
    {
        try
        {
            // An exception in any step skips the later steps and the cycle count for this tick.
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
    /// Each line goes through TryAddTax, so a repeated key keeps the first entry and keys already
    /// present are not replaced. An existing empty file leaves the list without defaults.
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
                    SaleOrder value = new SaleOrder();
                    value.Deserialize(line);
                    this.TryAddTax(value);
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
    /// Rewrites the whole file from a snapshot. The list's lock is held for the whole write, so a
    /// save from Close, the timer or a file request never runs alongside another.
    /// </summary>
    private void save()
    {
        if (!Directory.Exists(this.directory))
        {
            Directory.CreateDirectory(this.directory);
        }
        lock (this.orders)
        {
            StreamWriter writer = File.CreateText(this.file);
            try
            {
                // Taking the lock again inside Snapshot succeeds because a thread may re-enter a
                // lock it already holds.
                List<SaleOrder> list = this.Snapshot();
                foreach (SaleOrder order in list)
                {
                    writer.WriteLine(order.Serialize());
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
    /// Called only when no cache file exists, and runs without the lock before the timer's first
    /// tick. The entry under the first key is the one sendEdits() never broadcasts.
    /// </summary>
    private void buildDefaults()
    {
        // The first entry is built with 0 as its second argument and has Reset() called before it
        // is stored. The rest form three groups of twelve, with the first argument running 1 to 3
        // and the second 1 to 12, for 37 entries in all.
        SaleOrder order = new SaleOrder(1, 0, StringTable.qz(-445525221));
        order.Reset();
        // These go straight into the list with Add, so no add is broadcast whatever their Dirty
        // state. Add throws if any of these keys is already present.
        this.orders.Add(StringTable.qz(-445528246), order);
        this.orders.Add(StringTable.qz(-445527390), new SaleOrder(1, 1, StringTable.qz(-445525208)));
        this.orders.Add(StringTable.qz(-445527477), new SaleOrder(1, 2, StringTable.qz(-445525210)));
        this.orders.Add(StringTable.qz(-445527469), new SaleOrder(1, 3, StringTable.qz(-445525196)));
        this.orders.Add(StringTable.qz(-445527429), new SaleOrder(1, 4, StringTable.qz(-445525310)));
        this.orders.Add(StringTable.qz(-445527548), new SaleOrder(1, 5, StringTable.qz(-445525296)));
        this.orders.Add(StringTable.qz(-445526415), new SaleOrder(1, 6, StringTable.qz(-445525266)));
        this.orders.Add(StringTable.qz(-445526577), new SaleOrder(1, 7, StringTable.qz(-445525252)));
        this.orders.Add(StringTable.qz(-445526567), new SaleOrder(1, 8, StringTable.qz(-445525366)));
        this.orders.Add(StringTable.qz(-445526573), new SaleOrder(1, 9, StringTable.qz(-445525352)));
        this.orders.Add(StringTable.qz(-445526945), new SaleOrder(1, 10, StringTable.qz(-445525354)));
        this.orders.Add(StringTable.qz(-445526547), new SaleOrder(1, 11, StringTable.qz(-445525337)));
        this.orders.Add(StringTable.qz(-445525630), new SaleOrder(1, 12, StringTable.qz(-445525324)));
        this.orders.Add(StringTable.qz(-445525930), new SaleOrder(2, 1, StringTable.qz(-445525435)));
        this.orders.Add(StringTable.qz(-445526002), new SaleOrder(2, 2, StringTable.qz(-445525422)));
        this.orders.Add(StringTable.qz(-445525974), new SaleOrder(2, 3, StringTable.qz(-445525405)));
        this.orders.Add(StringTable.qz(-445526914), new SaleOrder(2, 4, StringTable.qz(-445525392)));
        this.orders.Add(StringTable.qz(-445525503), new SaleOrder(2, 5, StringTable.qz(-445525477)));
        this.orders.Add(StringTable.qz(-445525464), new SaleOrder(2, 6, StringTable.qz(-445525470)));
        this.orders.Add(StringTable.qz(-445525453), new SaleOrder(2, 7, StringTable.qz(-445524531)));
        this.orders.Add(StringTable.qz(-445524518), new SaleOrder(2, 8, StringTable.qz(-445524524)));
        this.orders.Add(StringTable.qz(-445524507), new SaleOrder(2, 9, StringTable.qz(-445524481)));
        this.orders.Add(StringTable.qz(-445524596), new SaleOrder(2, 10, StringTable.qz(-445524583)));
        this.orders.Add(StringTable.qz(-445524586), new SaleOrder(2, 11, StringTable.qz(-445524573)));
        this.orders.Add(StringTable.qz(-445524560), new SaleOrder(2, 12, StringTable.qz(-445524659)));
        this.orders.Add(StringTable.qz(-445524646), new SaleOrder(3, 1, StringTable.qz(-445524652)));
        this.orders.Add(StringTable.qz(-445524635), new SaleOrder(3, 2, StringTable.qz(-445524609)));
        this.orders.Add(StringTable.qz(-445524724), new SaleOrder(3, 3, StringTable.qz(-445524730)));
        this.orders.Add(StringTable.qz(-445524713), new SaleOrder(3, 4, StringTable.qz(-445524703)));
        this.orders.Add(StringTable.qz(-445524674), new SaleOrder(3, 5, StringTable.qz(-445524792)));
        this.orders.Add(StringTable.qz(-445524775), new SaleOrder(3, 6, StringTable.qz(-445524781)));
        this.orders.Add(StringTable.qz(-445524768), new SaleOrder(3, 7, StringTable.qz(-445524742)));
        this.orders.Add(StringTable.qz(-445524853), new SaleOrder(3, 8, StringTable.qz(-445524859)));
        this.orders.Add(StringTable.qz(-445524846), new SaleOrder(3, 9, StringTable.qz(-445524820)));
        this.orders.Add(StringTable.qz(-445524803), new SaleOrder(3, 10, StringTable.qz(-445524810)));
        this.orders.Add(StringTable.qz(-445524921), new SaleOrder(3, 11, StringTable.qz(-445524912)));
        this.orders.Add(StringTable.qz(-445524895), new SaleOrder(3, 12, StringTable.qz(-445524870)));
    }
}
