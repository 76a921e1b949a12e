using FenveVik.Data.Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

/// <summary>
/// Cache of slot products and modifiers keyed by ToKey() (page and slot), synchronised with other
/// tills on the payment channel the same way as ItemCache, without the broadcast clear.
/// </summary>
internal sealed class PaymentHost : IPaymentHost
{
    private readonly SortedList<string, ModifierOption> options = new SortedList<string, ModifierOption>();
    private string directory;
    private string file;
    private SettingsBroadcaster session;
    private System.Threading.Timer timer;
    private int cycle;
    private volatile bool stopped;
    private PaymentHandler onChanged;

    public PaymentHost()
    {
    }

    /// <summary>
    /// Returns false when the key is already present. Only a Dirty option is announced as an add.
    /// </summary>
    public bool TryAddPayment(ModifierOption value)
    {
        bool added = false;
        SortedList<string, ModifierOption> options = this.options;
        lock (options)
        {
            if (!this.options.ContainsKey(value.ToKey()))
            {
                if (value.Dirty)
                {
                    value.Dirty = false;
                    this.notify(value, DBActions.add);
                }
                this.options.Add(value.ToKey(), value);
                added = true;
            }
        }
        return added;
    }

    /// <summary>
    /// Removes the option locally and broadcasts the removal. Returns false, without broadcasting,
    /// when the key is not present.
    /// </summary>
    public bool TryRemovePayment(ModifierOption value)
    {
        bool removed = false;
        SortedList<string, ModifierOption> options = this.options;
        lock (options)
        {
            if (this.options.ContainsKey(value.ToKey()))
            {
                this.options.Remove(value.ToKey());
                this.notify(value, DBActions.remove);
                removed = true;
            }
        }
        return removed;
    }

    public ModifierOption FindPayment(string gid)
    {
        SortedList<string, ModifierOption> options = this.options;
        lock (options)
        {
            if (this.options.ContainsKey(gid))
            {
                return this.options[gid];
            }
        }
        return null;
    }

    public List<ModifierOption> Snapshot()
    {
        List<ModifierOption> list;
        SortedList<string, ModifierOption> options = this.options;
        lock (options)
        {
            list = new List<ModifierOption>(this.options.Values);
        }
        return list;
    }

    public void AddPaymentHandler(PaymentHandler onChanged)
    {
        this.onChanged += onChanged;
    }

    public void RemovePaymentHandler(PaymentHandler onChanged)
    {
        this.onChanged -= onChanged;
    }

    /// <summary>
    /// Must run before use. The first one-shot tick fires one second after connecting.
    /// </summary>
    public void ConnectPayment(string directory, SettingsBroadcaster session)
    {
        this.directory = directory;
        this.file = this.directory + "payment.lst";
        this.session = session;
        this.timer = new System.Threading.Timer(new TimerCallback(this.tick), null, 1000, Timeout.Infinite);
        this.cycle = 0;
        this.stopped = false;
    }

    /// <summary>
    /// Stops the timer and saves. It does not empty the list.
    /// </summary>
    public void ClosePayment()
    {
        this.stopped = true;
        this.timer.Change(Timeout.Infinite, Timeout.Infinite);
        this.save();
    }

    /// <summary>
    /// With reset false, fetches the file from a peer before loading it.
    /// </summary>
    public void LoadPayment(bool reset)
    {
        if (!reset)
        {
            string request = string.Concat(new object[] { StringTable.qz(-445527359), this.session.GetSourceName(), StringTable.qz(-445527317), this.session.GetSessionId() });
            if (this.session.SendPaymentText(request, true))
            {
                FileReceiver.ReceiveFile(this.file, this.session.GetSessionId());
            }
        }
        this.load();
    }

    private void notify(ModifierOption value, DBActions action)
    {
        value.DbAction = action;
        this.session.ApplyPayment(value);
        value.DbAction = DBActions.none;
    }

    /// <summary>
    /// Broadcasts each option edited locally since the last tick as an update, then clears its Dirty
    /// flag.
    /// </summary>
    private void sendEdits()
    {
        List<ModifierOption> list = this.Snapshot();
        foreach (ModifierOption option in list)
        {
            if (option.Dirty)
            {
                option.Dirty = false;
                this.notify(option, DBActions.update);
            }
        }
    }

    /// <summary>
    /// Applies queued remote changes. Duplicates and unknown keys are ignored, but handlers are
    /// still called.
    /// </summary>
    private void apply()
    {
        ModifierOption option = this.session.GetPayment();
        while (option != null)
        {
            switch (option.DbAction)
            {
                case DBActions.add:
                    lock (this.options)
                    {
                        if (!this.options.ContainsKey(option.ToKey()))
                        {
                            option.DbAction = DBActions.none;
                            this.options.Add(option.ToKey(), option);
                        }
                    }
                    break;

                case DBActions.update:
                    lock (this.options)
                    {
                        if (this.options.ContainsKey(option.ToKey()))
                        {
                            option.DbAction = DBActions.none;
                            // Updates the existing instance in place so references already held
                            // stay valid.
                            this.options[option.ToKey()].CopyFrom(option);
                        }
                    }
                    break;

                case DBActions.remove:
                    lock (this.options)
                    {
                        if (this.options.ContainsKey(option.ToKey()))
                        {
                            option.DbAction = DBActions.none;
                            this.options.Remove(option.ToKey());
                        }
                    }
                    break;
            }
            if (this.onChanged != null)
            {
                this.onChanged(option);
            }
            option = this.session.GetPayment();
        }
    }

    /// <summary>
    /// Handles file requests by saving and then sending the file.
    /// </summary>
    private void decodeMessages()
    {
        string message = this.session.GetPaymentText();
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
            message = this.session.GetPaymentText();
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
                    ModifierOption value = new ModifierOption();
                    value.Deserialize(line);
                    this.TryAddPayment(value);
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
        lock (this.options)
        {
            StreamWriter writer = File.CreateText(this.file);
            try
            {
                List<ModifierOption> list = this.Snapshot();
                foreach (ModifierOption option in list)
                {
                    writer.WriteLine(option.Serialize());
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
