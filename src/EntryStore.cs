using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using FenveVik.Data.Domain;

internal sealed class EntryStore : IReceiptPrinterHost {

	private readonly SortedList<string, GridCell> cacheObjects;
	private string path;
	private string filePath;
	private SettingsBroadcaster db;
	private Timer timer;
	private int cycle=0;
	private volatile bool stopped;
	
	private ReceiptPrinterHandler cacheObserver;
	
	public EntryStore() {
		this.cacheObjects = new SortedList<string, GridCell>();
	}
	public bool TryAddReceiptPrinter(GridCell obj) {
		lock(this.cacheObjects) {
			if(!cacheObjects.ContainsKey(obj.ToKey())) {
				if(obj.Dirty==true) {
					obj.Dirty=false;
					this.addCacheObject(obj, DBActions.add );
				}
				this.cacheObjects.Add(obj.ToKey(), obj);
				return true;
			}else {
				return false;
			}				
		}
	}
	public bool TryRemoveReceiptPrinter(GridCell obj) {
		lock(this.cacheObjects) {
			if(this.cacheObjects.ContainsKey(obj.ToKey())) {
				this.cacheObjects.Remove(obj.ToKey());
				addCacheObject(obj, DBActions.remove) ;
				return true;
			}else {
				return false;
			}				
		}
	}			
	public GridCell FindReceiptPrinter(string key) {
		lock(this.cacheObjects) {
			if(this.cacheObjects.ContainsKey(key)) {
				return this.cacheObjects[key];
			}else {
				return null;
			}				
		}
	}			
	public List<GridCell> Snapshot() {
		lock(this.cacheObjects) {
			return new List<GridCell>(this.cacheObjects.Values);
		}
	}	
	
	public void AddReceiptPrinterHandler(ReceiptPrinterHandler observer) {
		cacheObserver+=observer;
	}
	public void RemoveReceiptPrinterHandler(ReceiptPrinterHandler observer) {
		cacheObserver-=observer;
	}				
	
	public void ConnectReceiptPrinter(string path, SettingsBroadcaster db) {
		this.path=path;
		this.filePath=path + @"\cache.lst";
		this.db=db;
		this.timer = new Timer(new TimerCallback(cacheRefresh),null,1000,Timeout.Infinite);
		cycle=0;
		stopped=false;
	}
	public void StopCacheThread() {
		this.stopped=true;
		this.timer.Change( Timeout.Infinite,Timeout.Infinite);
		this.WriteCache();
	}		
	public void LoadReceiptPrinter(bool softsave) {
		if(!softsave) {
			if (this.db.SendReceiptPrinterText(string.Concat(new object[] { StringTable.Get(-445527359), this.db.GetSourceName(), StringTable.Get(-445527317), this.db.GetSessionId() }), true)) {
				FileReceiver.ReceiveFile(this.filePath, this.db.GetSessionId());
			}
		}
		this.LoadCacheFile();
	}
	private void addCacheObject(GridCell obj, DBActions action) {
		obj.DbAction =action;
		this.db.ApplyReceiptPrinter(obj);
		obj.DbAction = DBActions.none;
	}
	private void updateCache() {
		List<GridCell> objs=Snapshot();
		foreach(GridCell obj in objs) {
			if(obj.Dirty==true) {
				obj.Dirty=false;
				addCacheObject(obj, DBActions.update);
			}
		}
	}
	private void ReadCache() {
		GridCell obj=this.db.GetReceiptPrinter();
		while (obj!=null) {
// Update list and fire event if needed
			switch (obj.DbAction){
				case DBActions.add :
					lock(this.cacheObjects) {
						if(!this.cacheObjects.ContainsKey(obj.ToKey())) {
							obj.DbAction = DBActions.none;
							this.cacheObjects.Add(obj.ToKey(), obj);
						}
					}
					break;
				case DBActions.update :
					lock(this.cacheObjects) {
						if(this.cacheObjects.ContainsKey(obj.ToKey())) {
							obj.DbAction = DBActions.none;
							this.cacheObjects[obj.ToKey()].CopyFrom(obj);
						}
					}
					break;
				case DBActions.remove :
					lock(this.cacheObjects) {
						if(this.cacheObjects.ContainsKey(obj.ToKey())) {
							obj.DbAction = DBActions.none;
							this.cacheObjects.Remove(obj.ToKey());
						}
					}
					break;
			}
			if (this.cacheObserver != null) {
				foreach (ReceiptPrinterHandler del in this.cacheObserver.GetInvocationList()) {
			    	del(obj);
				}
			}
			obj=this.db.GetReceiptPrinter();
		}
	}
	private void ProcessRequests() {
		string request=this.db.GetReceiptPrinterText();
		while (request!=null) {
			SortedList values=KeyValueParser.ParseKeyValues(request);
			int index=values.IndexOfKey(StringTable.Get(-445527304));
			if (index>-1) {
				string command=values.GetByIndex(index) as string;
				if (command.Equals(StringTable.Get(-445527306))) {
					this.WriteCache();
					string host=values[StringTable.Get(-445527417)] as string;
					int port=Convert.ToInt32(values[StringTable.Get(-445527401)] as string);
					FileSender.SendFile(this.filePath, host, port);
				}
			}
			request=this.db.GetReceiptPrinterText();
		}
	}
	private void cacheRefresh(Object obj) {
		try {
// Update database if modified
			this.updateCache();
// Read database for updates and update list
			this.ReadCache();
			this.ProcessRequests();
// Refresh file every minute
			this.cycle++;
			if (this.cycle >=60) {
				this.WriteCache();
				this.cycle=0;
			}
		}catch{}
		if(!this.stopped) {
			this.timer.Change( 1000,Timeout.Infinite);
		}
	}
	private void LoadCacheFile() {
		if(!Directory.Exists(this.path)) {
			Directory.CreateDirectory(this.path);
		}
		if(File.Exists(this.filePath)) {
			StreamReader sr=File.OpenText(this.filePath);
			try {
				while(!sr.EndOfStream) {
					string line=sr.ReadLine();
					GridCell obj=new GridCell();
					obj.Deserialize(line);
					TryAddReceiptPrinter(obj);
				}
			}finally{
				sr.Close();
				sr.Dispose();
			}
			return;
		}
		this.createDefaultCacheFile();
	}
	private void WriteCache() {
		if(!Directory.Exists(this.path)) {
			Directory.CreateDirectory(this.path);
		}
		lock(this.cacheObjects) {
			StreamWriter sw=File.CreateText(this.filePath);
			try {
				List<GridCell> objs=Snapshot();
				foreach(GridCell obj in objs) {
					sw.WriteLine(obj.Serialize());
				}
			}finally{
				sw.Close();
				sw.Dispose();
			}
		}
	}	
	private void createDefaultCacheFile() {
		cacheObjects.Add("DateTimeRefresh",new GridCell(1, 0, "sale"));
		
		cacheObjects.Add("Sale",new GridCell(1, 1,"day"));
		cacheObjects.Add("Purchase",new GridCell(1, 2,"day"));
		cacheObjects.Add("PettyCash",new GridCell(1, 3,"day"));
		cacheObjects.Add("TimeClock",new GridCell(1, 4,"day"));			
	}
}
