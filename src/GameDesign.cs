/*
 * Loads game design tables from one binary Unity resource into nested arrays of records, all
 * reached through the lazily created GameDesign.Instance. The GameDesign constructor builds one
 * object per table group, and each group builds its sheets with a fixed start offset, but nothing
 * is read until LoadAllData or a group's own Load runs. Each sheet then fetches the asset at
 * GetPathLoad(), seeks to its offset, reads an 8-byte header of two counts and decodes that many
 * records field by field in a fixed order. UnLoad runs the same tree the other way: sheets drop
 * their strings and arrays and reset their counts, then each group forces a garbage collection.
 * SetPathLoad must run before loading, because every sheet reads the path from the singleton at
 * the moment it loads.
 */
using UnityEngine;
using System;

/// <summary>
/// Holds one object per table group and the shared resource path. Sheets reach this class through
/// Instance while they load, so the singleton must exist and carry the right path before any
/// sheet's Load is called.
/// </summary>
public class GameDesign
{
    /// <summary>
    /// Lazily created shared instance. It is volatile so that a reference written under the lock in
    /// Instance is read fresh by every thread.
    /// </summary>
    private static volatile GameDesign _this;
    /// <summary>
    /// Lock object for Instance. It is static and private, so no outside code can take the same
    /// lock.
    /// </summary>
    private static object syncRoot = new object();
    /// <summary>
    /// Prefix that GetPathLoad joins to the fixed asset name. The constructor sets it to an empty
    /// string, so by default the asset path is just GameDesign.
    /// </summary>
    private string _pathLoad;


    /// <summary>
    /// Each of the ten group objects here is assigned in the constructor and owns its own sheets. A
    /// record is reached as, for example,
    /// Instance._Fileelf_unit_design._SheetHuntress._propertyDetail[i] once loading has run.
    /// </summary>
    public Fileelf_unit_design  _Fileelf_unit_design;
    public Filehuman_unit_design  _Filehuman_unit_design;
    public Fileorc_unit_design  _Fileorc_unit_design;
    public Fileoverall_design  _Fileoverall_design;
    public Fileundead_unit_design  _Fileundead_unit_design;
    public Fileai_design  _Fileai_design;
    public Filetext_design  _Filetext_design;
    public Fileiap_design  _Fileiap_design;
    public Filetreasure_design _Filetreasure_design;
    public Filetournament_design _Filetournament_design;

    /// <summary>
    /// Builds the whole object graph without touching the resource: group constructors only record
    /// sheet offsets, so creating GameDesign is cheap and all reading waits for LoadAllData.
    /// Instance calls this constructor once. A GameDesign built separately still has its sheets
    /// load through Instance's path, because ClassSheet.Load reads the path from the singleton.
    /// </summary>
    public GameDesign()
    {
        // Resets the prefix, so GetPathLoad returns exactly GameDesign until SetPathLoad changes
        // it.
        SetPathLoad(string.Empty);

        // The order of creation has no effect on reading, because every sheet later seeks to its
        // own absolute offset in the asset.
        _Fileelf_unit_design = new Fileelf_unit_design();
        _Filehuman_unit_design = new Filehuman_unit_design();
        _Fileorc_unit_design = new Fileorc_unit_design();
        _Fileoverall_design = new Fileoverall_design();
        _Fileundead_unit_design = new Fileundead_unit_design();
        _Fileai_design = new Fileai_design();
        _Filetext_design = new Filetext_design();
        _Fileiap_design = new Fileiap_design();
        _Filetreasure_design = new Filetreasure_design();
        _Filetournament_design = new Filetournament_design();

    }

    /// <summary>
    /// Stores the prefix as given, with no separator added: SetPathLoad("Data/") yields
    /// Data/GameDesign, but SetPathLoad("Data") yields DataGameDesign. The value is read again at
    /// each sheet's Load, so a change affects only sheets loaded after it.
    /// </summary>
    public void SetPathLoad(string path)
    {
        _pathLoad = path;
    }
    /// <summary>
    /// Loads every sheet of every group, 68 sheet loads in all. Each one resolves the asset again
    /// and decodes from its own offset. An exception in any sheet, such as a missing asset, stops
    /// this method there: groups loaded earlier keep their data and the later ones stay empty.
    /// </summary>
    public void LoadAllData()
    {
        // Loading order here does not change what is read, because each sheet seeks to an absolute
        // offset rather than continuing where the previous sheet stopped.
        _Fileelf_unit_design.Load();
        _Filehuman_unit_design.Load();
        _Fileorc_unit_design.Load();
        _Fileoverall_design.Load();
        _Fileundead_unit_design.Load();
        _Fileai_design.Load();
        _Filetext_design.Load();
        _Fileiap_design.Load();
        _Filetreasure_design.Load();
        _Filetournament_design.Load();


    }
	
	
	/// <summary>
	/// Builds the Resources path from the prefix plus the fixed name GameDesign. Resources.Load
	/// takes such paths relative to a Resources folder and without a file extension.
	/// </summary>
	public string GetPathLoad()
	{
		return _pathLoad+"GameDesign";
	}
	


    /// <summary>
    /// Creates the instance on first access. The lock is taken on every read, not only the first,
    /// so creation happens once at the cost of one lock per access.
    /// </summary>
    public static GameDesign Instance
    {
        get
        {
            lock (syncRoot)
            {
                // The null test runs inside the lock, so two threads that arrive together cannot
                // both construct an instance.
                if (_this == null)
                    _this = new GameDesign();
            }

            return _this;
        }
        // The setter is empty: assigning to Instance compiles but changes nothing, so the shared
        // instance cannot be replaced from outside.
        set { }
    }

    /// <summary>
    /// Base for one group of sheets. Each subclass overrides Load and UnLoad to fan out to its
    /// sheets, calling base.Load first and base.UnLoad last.
    /// </summary>
    public class ClassFile
    {
        public ClassFile()
        {

        }
        /// <summary>
        /// Does nothing here; the group overrides call it before loading their sheets.
        /// </summary>
        public virtual void Load()
        {

        }
        /// <summary>
        /// Every group override calls this after its sheets have dropped their arrays, so the
        /// forced collection below can reclaim them.
        /// </summary>
        public virtual void UnLoad()
        {
            // Forces an immediate collection of all generations and blocks the caller while it
            // runs. Unloading all ten groups one after another therefore collects ten times.
            System.GC.Collect();
        }
    }
    /// <summary>
    /// Base for one table. It knows where its block starts in the shared asset, reads the 8-byte
    /// header there and leaves the reader positioned on the first record for the subclass to
    /// decode.
    /// </summary>
    public class ClassSheet
    {
        /// <summary>
        /// Absolute byte offset of this sheet's header inside the asset, fixed at construction.
        /// Load seeks here before reading anything.
        /// </summary>
        protected int beginByte;
        /// <summary>
        /// Opened by Load and shared with the subclass, which reads the records from it and then
        /// closes it. It can only be used between base.Load and that Close.
        /// </summary>
        protected System.IO.BinaryReader reader;

        /// <summary>
        /// First Int32 of the header, read before the record count.
        /// </summary>
        public int totalAtribute;
        /// <summary>
        /// Second Int32 of the header, the number of records. It also serves as the loaded marker,
        /// because Load reads the header only while this is 0.
        /// </summary>
        public int totalData;
        /// <summary>
        /// Stores only the offset. Both counts start at 0, so the first Load reads the header.
        /// </summary>
        public ClassSheet(int beginByte)
        {
            this.beginByte = beginByte;
            totalAtribute = 0;
            totalData = 0;
        }
        /// <summary>
        /// Fetches the asset, wraps its bytes in a reader, seeks to beginByte and reads the two
        /// header values. Subclasses call this first and then read totalData records from the same
        /// reader.
        /// </summary>
        public virtual void Load()
        {
            // Zero means the sheet was never loaded or was reset by UnLoad. A header that reports
            // 0 records also leaves this at 0, so such a sheet reads its header again on every
            // Load.
            if (totalData == 0)
            {
                // Uses the singleton's path, not the owning GameDesign's. If nothing exists at
                // that path, Resources.Load returns null, the as-cast stays null and the next line
                // throws NullReferenceException.
                TextAsset asset = Resources.Load(GameDesign.Instance.GetPathLoad()) as TextAsset;
                // Each sheet builds its own in-memory stream over the asset bytes, so sheets never
                // share a read position.
                System.IO.MemoryStream ms = new System.IO.MemoryStream(asset.bytes);
                // BinaryReader decodes ReadChars as UTF-8 by default and always reads numbers
                // little-endian, and the asset layout has to match both.
                reader = new System.IO.BinaryReader(ms);
                // This is an absolute seek: the Huntress sheet, built with 458, starts reading at
                // byte 458 whatever any other sheet has read before.
                reader.BaseStream.Seek(beginByte, System.IO.SeekOrigin.Begin);
                // The header holds the attribute count and then the record count, 4 bytes each.
                // After both reads the position is beginByte + 8, for example 466 for offset 458.
                totalAtribute = reader.ReadInt32();
                // A stream shorter than beginByte + 8 throws EndOfStreamException here or on the
                // line above.
                totalData = reader.ReadInt32();
            }
        }
        /// <summary>
        /// Clears both counts so the guard in Load passes again and a later Load reads the header
        /// anew.
        /// </summary>
        public virtual void UnLoad()
        {
            totalAtribute = 0;
            totalData = 0;
        }
    }

    /// <summary>
    /// Empty common base for every record type. It adds no members, so each record carries only the
    /// properties its sheet declares.
    /// </summary>
    public class ClassProperty
    {
        public ClassProperty()
        {

        }
    }
    #region bin FileClass

    #region Fileelf_unit_design

    /// <summary>
    /// Holds eight elf sheets whose offsets rise from 0 to 1613 in declaration order. The human
    /// group's first sheet follows at 1813.
    /// </summary>
    public class Fileelf_unit_design : ClassFile
    {
    /// <summary>
    /// Each sheet field is set in the constructor. Its records become available only after Load.
    /// </summary>
    public SheetSummary _SheetSummary;
    public SheetHuntress _SheetHuntress;
    public SheetCentaur _SheetCentaur;
    public SheetDruid _SheetDruid;
    public SheetTreant _SheetTreant;
    public SheetGrove _SheetGrove;
    public SheetGrove_3 _SheetGrove_3;
    public SheetAngel _SheetAngel;
    
        /// <summary>
        /// Gives each sheet the byte offset of its header. The gaps between offsets are the block
        /// sizes: Summary at 0 and Huntress at 458 leave 458 bytes for the summary's header and
        /// records.
        /// </summary>
        public Fileelf_unit_design()
        {
            _SheetSummary = new SheetSummary(0);
    _SheetHuntress = new SheetHuntress(458);
    _SheetCentaur = new SheetCentaur(658);
    _SheetDruid = new SheetDruid(858);
    _SheetTreant = new SheetTreant(1082);
    _SheetGrove = new SheetGrove(1267);
    _SheetGrove_3 = new SheetGrove_3(1440);
    _SheetAngel = new SheetAngel(1613);
    
        }
        /// <summary>
        /// base.Load is empty. Each sheet then loads on its own from its offset, so reordering
        /// these calls does not change what is read, though a throw in one sheet stops the rest.
        /// </summary>
        public override void Load()
        {
            base.Load();
            _SheetSummary.Load();
    _SheetHuntress.Load();
    _SheetCentaur.Load();
    _SheetDruid.Load();
    _SheetTreant.Load();
    _SheetGrove.Load();
    _SheetGrove_3.Load();
    _SheetAngel.Load();
    
        }
        /// <summary>
        /// Unloads the sheets before base.UnLoad, so the garbage collection there runs after the
        /// arrays are released. Each sheet UnLoad here reads its array's Length, so it needs a
        /// prior Load that found records.
        /// </summary>
        public override void UnLoad()
        {
            _SheetSummary.UnLoad();
    _SheetHuntress.UnLoad();
    _SheetCentaur.UnLoad();
    _SheetDruid.UnLoad();
    _SheetTreant.UnLoad();
    _SheetGrove.UnLoad();
    _SheetGrove_3.UnLoad();
    _SheetAngel.UnLoad();
    
            base.UnLoad();
        }

        #region SheetSummary
        /// <summary>
        /// Per-unit overview table. Each record holds id, name, level_available, type, unit, stars,
        /// mass, range, desc and english: five 4-byte numbers and five length-prefixed strings, so
        /// 30 bytes plus the characters of the strings.
        /// </summary>
        public class SheetSummary : ClassSheet
        {
            /// <summary>
            /// Null until a Load reads a header with at least one record. After that it holds one
            /// element per record, in file order.
            /// </summary>
            public PropertyDetail[] _propertyDetail;

            public SheetSummary(int beginByte):base(beginByte)
            {
            }
            /// <summary>
            /// Reads the header first, then decodes totalData records in the exact field order of
            /// the asset. Every field is read in sequence with nothing to mark boundaries, so a
            /// missing, extra or reordered read shifts every later value.
            /// </summary>
            public override void Load()
            {
                base.Load();
                // A count of zero or below skips decoding, and the array keeps whatever it held
                // before.
                if (totalData > 0)
                {
                    // The array length comes straight from the header. If the count is larger than
                    // the data, a later numeric read throws EndOfStreamException.
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	// A string is stored as an Int16 character count followed by that many characters, and the
	// inner ReadInt16 runs first. A prefix of 4 followed by the ASCII bytes of Tree gives a
	// 4-character name and uses 6 bytes.
	_propertyDetail[i].name = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].level_available = reader.ReadInt32();
	_propertyDetail[i].type = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].unit = new string(reader.ReadChars(reader.ReadInt16()));
	// stars is an Int32, while mass and range below are 4-byte floats. Reading with the wrong
	// method keeps the same width but misreads the value.
	_propertyDetail[i].stars = reader.ReadInt32();
	_propertyDetail[i].mass = reader.ReadSingle();
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].desc = new string(reader.ReadChars(reader.ReadInt16()));
	// Last field of the record. The next record's id follows directly, with no separator or
	// padding.
	_propertyDetail[i].english = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    // Closing the reader also closes the MemoryStream beneath it. It happens once,
                    // after the last record.
                    reader.Close();
                }
            }
            /// <summary>
            /// Drops the string references, then the array, then resets the counts. It reads
            /// _propertyDetail.Length with no null check, so it needs a prior Load that found
            /// records.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].name = null;
	_propertyDetail[i].type = null;
	_propertyDetail[i].unit = null;
	_propertyDetail[i].desc = null;
	_propertyDetail[i].english = null;
	
                }
                // From here on the sheet holds no records until the next Load.
                _propertyDetail = null;

                base.UnLoad();
            }
            /// <summary>
            /// One summary row: plain auto-properties that Load fills and UnLoad clears.
            /// </summary>
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string name {get;set;}
	public int level_available {get;set;}
	public string type {get;set;}
	public string unit {get;set;}
	public int stars {get;set;}
	public float mass {get;set;}
	public float range {get;set;}
	public string desc {get;set;}
	public string english {get;set;}
	
            }
        }
        #endregion
        #region SheetHuntress
        /// <summary>
        /// Huntress table with rows keyed by id and level. Each record is id, level, cost,
        /// hit_point and damage as Int32, then the target string, six floats for ranges, speeds and
        /// deploy time, and size as Int32: 50 bytes plus the target's characters.
        /// </summary>
        public class SheetHuntress : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetHuntress(int beginByte):base(beginByte)
            {
            }
            /// <summary>
            /// Decodes the records straight after the header, each one read back to back in the
            /// order below.
            /// </summary>
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	// target is the only string in this record. Its Int16 prefix sits between damage and range, so
	// the string's length decides where range begins.
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	// size is read as Int32 and closes the record.
	_propertyDetail[i].size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Only target is a reference to clear. The numeric properties go away with the array.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            /// <summary>
            /// Row type for this sheet. Declaration order of the properties does not matter; only
            /// the read order in Load does.
            /// </summary>
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	
            }
        }
        #endregion
        #region SheetCentaur
        /// <summary>
        /// Centaur table with the Huntress fields plus two extras: max_target as Int32 right after
        /// target, and range_dame as a float after range_find. That makes 58 bytes plus the
        /// target's characters per record.
        /// </summary>
        public class SheetCentaur : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetCentaur(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	// max_target sits between target and range. Moving this read would misalign every float after
	// it.
	_propertyDetail[i].max_target = reader.ReadInt32();
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	// range_dame is the fourth float, read before hit_speed.
	_propertyDetail[i].range_dame = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	_propertyDetail[i].size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears target only, then the array and counts.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public string target {get;set;}
	public int max_target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float range_dame {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	
            }
        }
        #endregion
        #region SheetDruid
        /// <summary>
        /// Druid table: the Huntress layout with cooldown and duration floats inserted after
        /// range_find, giving 58 bytes plus the target's characters per record.
        /// </summary>
        public class SheetDruid : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetDruid(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	// cooldown and the duration below are read before hit_speed. Their place in the stream, not
	// their names, ties them to the asset.
	_propertyDetail[i].cooldown = reader.ReadSingle();
	_propertyDetail[i].duration = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	_propertyDetail[i].size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Needs the array set by a Load that found records, since it reads Length before
            /// clearing target.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float cooldown {get;set;}
	public float duration {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	
            }
        }
        #endregion
        #region SheetTreant
        /// <summary>
        /// Treant table: like Druid without duration, so cooldown is the only extra float, giving
        /// 54 bytes plus the target's characters.
        /// </summary>
        public class SheetTreant : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetTreant(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	// cooldown follows range_find and precedes hit_speed.
	_propertyDetail[i].cooldown = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	_propertyDetail[i].size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float cooldown {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	
            }
        }
        #endregion
        #region SheetGrove
        /// <summary>
        /// Grove table with the same field list and widths as Huntress, 50 bytes plus the target's
        /// characters, but its own type reading from offset 1267.
        /// </summary>
        public class SheetGrove : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetGrove(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	_propertyDetail[i].size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Same clearing as the other unit sheets: target, then the array, then the counts
            /// through base.UnLoad.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	
            }
        }
        #endregion
        #region SheetGrove_3
        /// <summary>
        /// Same layout as Grove, read from 1440. The 173-byte gap from Grove's 1267 is 8 header
        /// bytes plus Grove's records.
        /// </summary>
        public class SheetGrove_3 : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetGrove_3(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	_propertyDetail[i].size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Needs a loaded array before it runs, like every sheet UnLoad without a null test.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	
            }
        }
        #endregion
        #region SheetAngel
        /// <summary>
        /// Same layout as Huntress again, starting at 1613. The block ends where the human group
        /// begins at 1813, 200 bytes later.
        /// </summary>
        public class SheetAngel : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetAngel(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	_propertyDetail[i].size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Last elf sheet to release; the elf group's forced collection runs after this.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	
            }
        }
        #endregion
        
    }
    #endregion
    #region Filehuman_unit_design

    /// <summary>
    /// Nine human sheets at offsets 1813 through 3705, continuing the rising offsets of the elf
    /// group. The orc group starts at 3881.
    /// </summary>
    public class Filehuman_unit_design : ClassFile
    {
    public SheetSummary _SheetSummary;
    public SheetSwordman _SheetSwordman;
    public SheetGunner _SheetGunner;
    public SheetGiant _SheetGiant;
    public SheetBalloon _SheetBalloon;
    public SheetCavalry _SheetCavalry;
    public SheetPriest _SheetPriest;
    public SheetLancer _SheetLancer;
    public SheetInfantry _SheetInfantry;
    
        /// <summary>
        /// These offsets are absolute within the single asset, not relative to this group.
        /// </summary>
        public Filehuman_unit_design()
        {
            _SheetSummary = new SheetSummary(1813);
    _SheetSwordman = new SheetSwordman(2359);
    _SheetGunner = new SheetGunner(2535);
    _SheetGiant = new SheetGiant(2747);
    _SheetBalloon = new SheetBalloon(2920);
    _SheetCavalry = new SheetCavalry(3105);
    _SheetPriest = new SheetPriest(3281);
    _SheetLancer = new SheetLancer(3529);
    _SheetInfantry = new SheetInfantry(3705);
    
        }
        /// <summary>
        /// base.Load is empty. The nine sheets then each fetch the asset and seek on their own.
        /// </summary>
        public override void Load()
        {
            base.Load();
            _SheetSummary.Load();
    _SheetSwordman.Load();
    _SheetGunner.Load();
    _SheetGiant.Load();
    _SheetBalloon.Load();
    _SheetCavalry.Load();
    _SheetPriest.Load();
    _SheetLancer.Load();
    _SheetInfantry.Load();
    
        }
        /// <summary>
        /// Sheets first, then base.UnLoad, so the collection in ClassFile runs once all nine arrays
        /// are dropped.
        /// </summary>
        public override void UnLoad()
        {
            _SheetSummary.UnLoad();
    _SheetSwordman.UnLoad();
    _SheetGunner.UnLoad();
    _SheetGiant.UnLoad();
    _SheetBalloon.UnLoad();
    _SheetCavalry.UnLoad();
    _SheetPriest.UnLoad();
    _SheetLancer.UnLoad();
    _SheetInfantry.UnLoad();
    
            base.UnLoad();
        }

        #region SheetSummary
        /// <summary>
        /// Human summary with the same ten-field, 30-byte-plus-strings layout as the elf summary.
        /// It is a distinct nested type, so the two cannot stand in for each other.
        /// </summary>
        public class SheetSummary : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetSummary(int beginByte):base(beginByte)
            {
            }
            /// <summary>
            /// Reads five strings per record, each with its own Int16 prefix. A wrong prefix throws
            /// off every field after it.
            /// </summary>
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].name = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].level_available = reader.ReadInt32();
	_propertyDetail[i].type = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].unit = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].stars = reader.ReadInt32();
	_propertyDetail[i].mass = reader.ReadSingle();
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].desc = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].english = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears the five strings of every record, then the array and counts.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].name = null;
	_propertyDetail[i].type = null;
	_propertyDetail[i].unit = null;
	_propertyDetail[i].desc = null;
	_propertyDetail[i].english = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string name {get;set;}
	public int level_available {get;set;}
	public string type {get;set;}
	public string unit {get;set;}
	public int stars {get;set;}
	public float mass {get;set;}
	public float range {get;set;}
	public string desc {get;set;}
	public string english {get;set;}
	
            }
        }
        #endregion
        #region SheetSwordman
        /// <summary>
        /// Swordman table. Its property names are capitalised (Cost, Hit_Point and so on), but the
        /// layout is the same as Huntress: 50 bytes plus the target's characters. Names do not
        /// affect reading; only the order and type of the reads do.
        /// </summary>
        public class SheetSwordman : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetSwordman(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].Cost = reader.ReadInt32();
	_propertyDetail[i].Hit_Point = reader.ReadInt32();
	_propertyDetail[i].Damage = reader.ReadInt32();
	// Target's prefix and characters sit between Damage and Range.
	_propertyDetail[i].Target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Range = reader.ReadSingle();
	_propertyDetail[i].Range_Back = reader.ReadSingle();
	_propertyDetail[i].Range_Find = reader.ReadSingle();
	_propertyDetail[i].Hit_Speed = reader.ReadSingle();
	_propertyDetail[i].Move_Speed = reader.ReadSingle();
	_propertyDetail[i].Deploy_Time = reader.ReadSingle();
	_propertyDetail[i].Size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears Target, the only string field.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].Target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int Cost {get;set;}
	public int Hit_Point {get;set;}
	public int Damage {get;set;}
	public string Target {get;set;}
	public float Range {get;set;}
	public float Range_Back {get;set;}
	public float Range_Find {get;set;}
	public float Hit_Speed {get;set;}
	public float Move_Speed {get;set;}
	public float Deploy_Time {get;set;}
	public int Size {get;set;}
	
            }
        }
        #endregion
        #region SheetGunner
        /// <summary>
        /// Gunner table: the Swordman layout with stun_time inserted as an Int32 after Damage,
        /// giving 54 bytes plus the target's characters.
        /// </summary>
        public class SheetGunner : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetGunner(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].Cost = reader.ReadInt32();
	_propertyDetail[i].Hit_Point = reader.ReadInt32();
	_propertyDetail[i].Damage = reader.ReadInt32();
	// stun_time is read as an Int32, not a float, even though it names a time. It comes before
	// Target.
	_propertyDetail[i].stun_time = reader.ReadInt32();
	_propertyDetail[i].Target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Range = reader.ReadSingle();
	_propertyDetail[i].Range_Back = reader.ReadSingle();
	_propertyDetail[i].Range_Find = reader.ReadSingle();
	_propertyDetail[i].Hit_Speed = reader.ReadSingle();
	_propertyDetail[i].Move_Speed = reader.ReadSingle();
	_propertyDetail[i].Deploy_Time = reader.ReadSingle();
	_propertyDetail[i].Size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].Target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int Cost {get;set;}
	public int Hit_Point {get;set;}
	public int Damage {get;set;}
	public int stun_time {get;set;}
	public string Target {get;set;}
	public float Range {get;set;}
	public float Range_Back {get;set;}
	public float Range_Find {get;set;}
	public float Hit_Speed {get;set;}
	public float Move_Speed {get;set;}
	public float Deploy_Time {get;set;}
	public int Size {get;set;}
	
            }
        }
        #endregion
        #region SheetGiant
        /// <summary>
        /// Giant table with the plain 13-field layout: five Int32 values, Target, six floats and
        /// Size, so 50 bytes plus the target's characters.
        /// </summary>
        public class SheetGiant : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetGiant(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].Cost = reader.ReadInt32();
	_propertyDetail[i].Hit_Point = reader.ReadInt32();
	_propertyDetail[i].Damage = reader.ReadInt32();
	_propertyDetail[i].Target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Range = reader.ReadSingle();
	_propertyDetail[i].Range_Back = reader.ReadSingle();
	_propertyDetail[i].Range_Find = reader.ReadSingle();
	_propertyDetail[i].Hit_Speed = reader.ReadSingle();
	_propertyDetail[i].Move_Speed = reader.ReadSingle();
	_propertyDetail[i].Deploy_Time = reader.ReadSingle();
	_propertyDetail[i].Size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Needs a prior Load that found records, since the loop reads the array's Length.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].Target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int Cost {get;set;}
	public int Hit_Point {get;set;}
	public int Damage {get;set;}
	public string Target {get;set;}
	public float Range {get;set;}
	public float Range_Back {get;set;}
	public float Range_Find {get;set;}
	public float Hit_Speed {get;set;}
	public float Move_Speed {get;set;}
	public float Deploy_Time {get;set;}
	public int Size {get;set;}
	
            }
        }
        #endregion
        #region SheetBalloon
        /// <summary>
        /// Balloon table: the plain layout with Range_Bomb added as a float after Range_Find,
        /// giving 54 bytes plus the target's characters.
        /// </summary>
        public class SheetBalloon : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetBalloon(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].Cost = reader.ReadInt32();
	_propertyDetail[i].Hit_Point = reader.ReadInt32();
	_propertyDetail[i].Damage = reader.ReadInt32();
	_propertyDetail[i].Target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Range = reader.ReadSingle();
	_propertyDetail[i].Range_Back = reader.ReadSingle();
	_propertyDetail[i].Range_Find = reader.ReadSingle();
	// Range_Bomb is the fourth float in the record and comes before Hit_Speed.
	_propertyDetail[i].Range_Bomb = reader.ReadSingle();
	_propertyDetail[i].Hit_Speed = reader.ReadSingle();
	_propertyDetail[i].Move_Speed = reader.ReadSingle();
	_propertyDetail[i].Deploy_Time = reader.ReadSingle();
	_propertyDetail[i].Size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].Target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int Cost {get;set;}
	public int Hit_Point {get;set;}
	public int Damage {get;set;}
	public string Target {get;set;}
	public float Range {get;set;}
	public float Range_Back {get;set;}
	public float Range_Find {get;set;}
	public float Range_Bomb {get;set;}
	public float Hit_Speed {get;set;}
	public float Move_Speed {get;set;}
	public float Deploy_Time {get;set;}
	public int Size {get;set;}
	
            }
        }
        #endregion
        #region SheetCavalry
        /// <summary>
        /// Cavalry table with the plain 50-byte-plus-target layout, read from 3105.
        /// </summary>
        public class SheetCavalry : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetCavalry(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].Cost = reader.ReadInt32();
	_propertyDetail[i].Hit_Point = reader.ReadInt32();
	_propertyDetail[i].Damage = reader.ReadInt32();
	_propertyDetail[i].Target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Range = reader.ReadSingle();
	_propertyDetail[i].Range_Back = reader.ReadSingle();
	_propertyDetail[i].Range_Find = reader.ReadSingle();
	_propertyDetail[i].Hit_Speed = reader.ReadSingle();
	_propertyDetail[i].Move_Speed = reader.ReadSingle();
	_propertyDetail[i].Deploy_Time = reader.ReadSingle();
	_propertyDetail[i].Size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].Target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int Cost {get;set;}
	public int Hit_Point {get;set;}
	public int Damage {get;set;}
	public string Target {get;set;}
	public float Range {get;set;}
	public float Range_Back {get;set;}
	public float Range_Find {get;set;}
	public float Hit_Speed {get;set;}
	public float Move_Speed {get;set;}
	public float Deploy_Time {get;set;}
	public int Size {get;set;}
	
            }
        }
        #endregion
        #region SheetPriest
        /// <summary>
        /// Priest table with the longest human record: ranges, then Range_Dame as Int32, Range_Heal
        /// as a float, Hp_Heal as Int32 and Duration as a float, then speeds, deploy time and Size.
        /// That comes to 66 bytes plus the target's characters.
        /// </summary>
        public class SheetPriest : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetPriest(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].Cost = reader.ReadInt32();
	_propertyDetail[i].Hit_Point = reader.ReadInt32();
	_propertyDetail[i].Damage = reader.ReadInt32();
	_propertyDetail[i].Target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Range = reader.ReadSingle();
	_propertyDetail[i].Range_Back = reader.ReadSingle();
	_propertyDetail[i].Range_Find = reader.ReadSingle();
	// Range_Dame is an Int32 here, unlike the float ranges around it. Reading it with ReadSingle
	// would keep the alignment but turn the same 4 bytes into a different number.
	_propertyDetail[i].Range_Dame = reader.ReadInt32();
	_propertyDetail[i].Range_Heal = reader.ReadSingle();
	// Hp_Heal is also an Int32, between the float Range_Heal and the float Duration.
	_propertyDetail[i].Hp_Heal = reader.ReadInt32();
	_propertyDetail[i].Duration = reader.ReadSingle();
	_propertyDetail[i].Hit_Speed = reader.ReadSingle();
	_propertyDetail[i].Move_Speed = reader.ReadSingle();
	_propertyDetail[i].Deploy_Time = reader.ReadSingle();
	_propertyDetail[i].Size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears only Target; the other fields are numbers.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].Target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int Cost {get;set;}
	public int Hit_Point {get;set;}
	public int Damage {get;set;}
	public string Target {get;set;}
	public float Range {get;set;}
	public float Range_Back {get;set;}
	public float Range_Find {get;set;}
	public int Range_Dame {get;set;}
	public float Range_Heal {get;set;}
	public int Hp_Heal {get;set;}
	public float Duration {get;set;}
	public float Hit_Speed {get;set;}
	public float Move_Speed {get;set;}
	public float Deploy_Time {get;set;}
	public int Size {get;set;}
	
            }
        }
        #endregion
        #region SheetLancer
        /// <summary>
        /// Lancer table with the plain layout, read from 3529.
        /// </summary>
        public class SheetLancer : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetLancer(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].Cost = reader.ReadInt32();
	_propertyDetail[i].Hit_Point = reader.ReadInt32();
	_propertyDetail[i].Damage = reader.ReadInt32();
	_propertyDetail[i].Target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Range = reader.ReadSingle();
	_propertyDetail[i].Range_Back = reader.ReadSingle();
	_propertyDetail[i].Range_Find = reader.ReadSingle();
	_propertyDetail[i].Hit_Speed = reader.ReadSingle();
	_propertyDetail[i].Move_Speed = reader.ReadSingle();
	_propertyDetail[i].Deploy_Time = reader.ReadSingle();
	_propertyDetail[i].Size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].Target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int Cost {get;set;}
	public int Hit_Point {get;set;}
	public int Damage {get;set;}
	public string Target {get;set;}
	public float Range {get;set;}
	public float Range_Back {get;set;}
	public float Range_Find {get;set;}
	public float Hit_Speed {get;set;}
	public float Move_Speed {get;set;}
	public float Deploy_Time {get;set;}
	public int Size {get;set;}
	
            }
        }
        #endregion
        #region SheetInfantry
        /// <summary>
        /// Infantry table with the plain layout, read from 3705. The block ends at 3881, where the
        /// orc group begins.
        /// </summary>
        public class SheetInfantry : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetInfantry(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].Cost = reader.ReadInt32();
	_propertyDetail[i].Hit_Point = reader.ReadInt32();
	_propertyDetail[i].Damage = reader.ReadInt32();
	_propertyDetail[i].Target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Range = reader.ReadSingle();
	_propertyDetail[i].Range_Back = reader.ReadSingle();
	_propertyDetail[i].Range_Find = reader.ReadSingle();
	_propertyDetail[i].Hit_Speed = reader.ReadSingle();
	_propertyDetail[i].Move_Speed = reader.ReadSingle();
	_propertyDetail[i].Deploy_Time = reader.ReadSingle();
	_propertyDetail[i].Size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Last human sheet to release before the group's forced collection.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].Target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int Cost {get;set;}
	public int Hit_Point {get;set;}
	public int Damage {get;set;}
	public string Target {get;set;}
	public float Range {get;set;}
	public float Range_Back {get;set;}
	public float Range_Find {get;set;}
	public float Hit_Speed {get;set;}
	public float Move_Speed {get;set;}
	public float Deploy_Time {get;set;}
	public int Size {get;set;}
	
            }
        }
        #endregion
        
    }
    #endregion
    #region Fileorc_unit_design

    /// <summary>
    /// Nine orc sheets at offsets 3881 to 5757. Chaos at 5757 is followed only 8 bytes later by the
    /// overall group's first sheet at 5765.
    /// </summary>
    public class Fileorc_unit_design : ClassFile
    {
    public SheetSummary _SheetSummary;
    public SheetBeast _SheetBeast;
    public SheetSpearman _SheetSpearman;
    public SheetShaman _SheetShaman;
    public SheetRider _SheetRider;
    public SheetAxe _SheetAxe;
    public SheetHorde _SheetHorde;
    public SheetWings_Rider _SheetWings_Rider;
    public SheetChaos _SheetChaos;
    
        /// <summary>
        /// Offsets again rise in declaration order, picking up after the human group's last sheet.
        /// </summary>
        public Fileorc_unit_design()
        {
            _SheetSummary = new SheetSummary(3881);
    _SheetBeast = new SheetBeast(4324);
    _SheetSpearman = new SheetSpearman(4512);
    _SheetShaman = new SheetShaman(4736);
    _SheetRider = new SheetRider(4984);
    _SheetAxe = new SheetAxe(5157);
    _SheetHorde = new SheetHorde(5345);
    _SheetWings_Rider = new SheetWings_Rider(5545);
    _SheetChaos = new SheetChaos(5757);
    
        }
        /// <summary>
        /// base.Load is empty. Each of the nine sheets then seeks to its own offset.
        /// </summary>
        public override void Load()
        {
            base.Load();
            _SheetSummary.Load();
    _SheetBeast.Load();
    _SheetSpearman.Load();
    _SheetShaman.Load();
    _SheetRider.Load();
    _SheetAxe.Load();
    _SheetHorde.Load();
    _SheetWings_Rider.Load();
    _SheetChaos.Load();
    
        }
        /// <summary>
        /// Sheets first, then base.UnLoad, so the collection runs after the orc arrays are gone.
        /// </summary>
        public override void UnLoad()
        {
            _SheetSummary.UnLoad();
    _SheetBeast.UnLoad();
    _SheetSpearman.UnLoad();
    _SheetShaman.UnLoad();
    _SheetRider.UnLoad();
    _SheetAxe.UnLoad();
    _SheetHorde.UnLoad();
    _SheetWings_Rider.UnLoad();
    _SheetChaos.UnLoad();
    
            base.UnLoad();
        }

        #region SheetSummary
        /// <summary>
        /// Orc summary with the same 30-bytes-plus-strings layout as the other summaries. Its last
        /// property is named English with a capital letter.
        /// </summary>
        public class SheetSummary : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetSummary(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].name = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].level_available = reader.ReadInt32();
	_propertyDetail[i].type = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].unit = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].stars = reader.ReadInt32();
	_propertyDetail[i].mass = reader.ReadSingle();
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].desc = new string(reader.ReadChars(reader.ReadInt16()));
	// The last string of the record, read in the same length-prefixed way as the others.
	_propertyDetail[i].English = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].name = null;
	_propertyDetail[i].type = null;
	_propertyDetail[i].unit = null;
	_propertyDetail[i].desc = null;
	_propertyDetail[i].English = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string name {get;set;}
	public int level_available {get;set;}
	public string type {get;set;}
	public string unit {get;set;}
	public int stars {get;set;}
	public float mass {get;set;}
	public float range {get;set;}
	public string desc {get;set;}
	public string English {get;set;}
	
            }
        }
        #endregion
        #region SheetBeast
        /// <summary>
        /// Beast table: the plain layout with cleave_dame as an Int32 right after damage, giving 54
        /// bytes plus the target's characters.
        /// </summary>
        public class SheetBeast : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetBeast(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	// cleave_dame comes between damage and target. Dropping this read would make the target prefix
	// come from these bytes.
	_propertyDetail[i].cleave_dame = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	_propertyDetail[i].size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public int cleave_dame {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	
            }
        }
        #endregion
        #region SheetSpearman
        /// <summary>
        /// Spearman table: number_spear as Int32 after the three ranges, and chain_combo_delay as a
        /// float after size. That makes 58 bytes plus the target's characters.
        /// </summary>
        public class SheetSpearman : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetSpearman(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	// number_spear is an Int32 placed among the floats, between range_find and hit_speed.
	_propertyDetail[i].number_spear = reader.ReadInt32();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	_propertyDetail[i].size = reader.ReadInt32();
	// chain_combo_delay comes after size and is the last value of each record.
	_propertyDetail[i].chain_combo_delay = reader.ReadSingle();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public int number_spear {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	public float chain_combo_delay {get;set;}
	
            }
        }
        #endregion
        #region SheetShaman
        /// <summary>
        /// Shaman table: cooldown, duration and dame_reduce floats after the ranges, and aoe as an
        /// Int32 after size. That makes 66 bytes plus the target's characters.
        /// </summary>
        public class SheetShaman : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetShaman(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	_propertyDetail[i].cooldown = reader.ReadSingle();
	_propertyDetail[i].duration = reader.ReadSingle();
	// dame_reduce is read as a float, following duration and preceding hit_speed.
	_propertyDetail[i].dame_reduce = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	_propertyDetail[i].size = reader.ReadInt32();
	// aoe is an Int32 in this table, while the base table in the overall group reads its aoe as a
	// float.
	_propertyDetail[i].aoe = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float cooldown {get;set;}
	public float duration {get;set;}
	public float dame_reduce {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	public int aoe {get;set;}
	
            }
        }
        #endregion
        #region SheetRider
        /// <summary>
        /// Rider table with the plain layout, using capitalised property names.
        /// </summary>
        public class SheetRider : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetRider(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].Cost = reader.ReadInt32();
	_propertyDetail[i].Hit_Point = reader.ReadInt32();
	_propertyDetail[i].Damage = reader.ReadInt32();
	_propertyDetail[i].Target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Range = reader.ReadSingle();
	_propertyDetail[i].Range_Back = reader.ReadSingle();
	_propertyDetail[i].Range_Find = reader.ReadSingle();
	_propertyDetail[i].Hit_Speed = reader.ReadSingle();
	_propertyDetail[i].Move_Speed = reader.ReadSingle();
	_propertyDetail[i].Deploy_Time = reader.ReadSingle();
	_propertyDetail[i].Size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].Target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int Cost {get;set;}
	public int Hit_Point {get;set;}
	public int Damage {get;set;}
	public string Target {get;set;}
	public float Range {get;set;}
	public float Range_Back {get;set;}
	public float Range_Find {get;set;}
	public float Hit_Speed {get;set;}
	public float Move_Speed {get;set;}
	public float Deploy_Time {get;set;}
	public int Size {get;set;}
	
            }
        }
        #endregion
        #region SheetAxe
        /// <summary>
        /// Axe table: Range_Damage as an Int32 right after Range and before Range_Back, giving 54
        /// bytes plus the target's characters.
        /// </summary>
        public class SheetAxe : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetAxe(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].Cost = reader.ReadInt32();
	_propertyDetail[i].Hit_Point = reader.ReadInt32();
	_propertyDetail[i].Damage = reader.ReadInt32();
	_propertyDetail[i].Target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Range = reader.ReadSingle();
	// Range_Damage breaks the run of floats with an Int32. Moving it would misalign Range_Back and
	// everything after it.
	_propertyDetail[i].Range_Damage = reader.ReadInt32();
	_propertyDetail[i].Range_Back = reader.ReadSingle();
	_propertyDetail[i].Range_Find = reader.ReadSingle();
	_propertyDetail[i].Hit_Speed = reader.ReadSingle();
	_propertyDetail[i].Move_Speed = reader.ReadSingle();
	_propertyDetail[i].Deploy_Time = reader.ReadSingle();
	_propertyDetail[i].Size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].Target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int Cost {get;set;}
	public int Hit_Point {get;set;}
	public int Damage {get;set;}
	public string Target {get;set;}
	public float Range {get;set;}
	public int Range_Damage {get;set;}
	public float Range_Back {get;set;}
	public float Range_Find {get;set;}
	public float Hit_Speed {get;set;}
	public float Move_Speed {get;set;}
	public float Deploy_Time {get;set;}
	public int Size {get;set;}
	
            }
        }
        #endregion
        #region SheetHorde
        /// <summary>
        /// Horde table with the plain layout, read from 5345.
        /// </summary>
        public class SheetHorde : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetHorde(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	_propertyDetail[i].size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	
            }
        }
        #endregion
        #region SheetWings_Rider
        /// <summary>
        /// Wings_Rider table: hp_flying_state as an Int32 between hit_point and damage, giving 54
        /// bytes plus the target's characters.
        /// </summary>
        public class SheetWings_Rider : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetWings_Rider(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	// hp_flying_state sits before damage, so damage here is the sixth value of the record rather
	// than the fifth.
	_propertyDetail[i].hp_flying_state = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	_propertyDetail[i].size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int hp_flying_state {get;set;}
	public int damage {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	
            }
        }
        #endregion
        #region SheetChaos
        /// <summary>
        /// Chaos table. Its records have no fields, so a record takes 0 bytes of the stream. The
        /// next offset, 5765, is exactly 8 bytes on from 5757, just enough for the header.
        /// </summary>
        public class SheetChaos : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetChaos(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                // Reads the header like every other sheet.
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        // Records are created empty and nothing is read per record, so the reader
                        // stays just past the header until it is closed.
                        _propertyDetail[i] = new PropertyDetail();
                        
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                // The loop tests for null first, so this UnLoad also works when Load left the
                // array unset. The loop body is empty.
                for (int i = 0; _propertyDetail != null && i < _propertyDetail.Length; i++)
                {
                    
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                
            }
        }
        #endregion
        
    }
    #endregion
    #region Fileoverall_design

    /// <summary>
    /// Fifteen sheets of game-wide settings at offsets 5765 to 18625. The undead group follows at
    /// 18705.
    /// </summary>
    public class Fileoverall_design : ClassFile
    {
    public Sheetparameters _Sheetparameters;
    public SheetMain_Base _SheetMain_Base;
    public SheetMain_Tower _SheetMain_Tower;
    public SheetTime_Upgrade _SheetTime_Upgrade;
    public SheetUnlock _SheetUnlock;
    public SheetUnit_Price _SheetUnit_Price;
    public SheetType _SheetType;
    public SheetLand_Name _SheetLand_Name;
    public SheetGroup_Division _SheetGroup_Division;
    public SheetUnlock_Pool _SheetUnlock_Pool;
    public SheetAchievement _SheetAchievement;
    public SheetTome _SheetTome;
    public SheetDaily_Reward _SheetDaily_Reward;
    public Sheetdaily_special _Sheetdaily_special;
    public Sheetai_rate_find_match _Sheetai_rate_find_match;
    
        /// <summary>
        /// Offsets continue the rising sequence. The first, 5765, sits 8 bytes after the last orc
        /// sheet.
        /// </summary>
        public Fileoverall_design()
        {
            _Sheetparameters = new Sheetparameters(5765);
    _SheetMain_Base = new SheetMain_Base(7141);
    _SheetMain_Tower = new SheetMain_Tower(7305);
    _SheetTime_Upgrade = new SheetTime_Upgrade(7445);
    _SheetUnlock = new SheetUnlock(7513);
    _SheetUnit_Price = new SheetUnit_Price(8121);
    _SheetType = new SheetType(8498);
    _SheetLand_Name = new SheetLand_Name(9500);
    _SheetGroup_Division = new SheetGroup_Division(9625);
    _SheetUnlock_Pool = new SheetUnlock_Pool(9993);
    _SheetAchievement = new SheetAchievement(10376);
    _SheetTome = new SheetTome(16981);
    _SheetDaily_Reward = new SheetDaily_Reward(17069);
    _Sheetdaily_special = new Sheetdaily_special(18502);
    _Sheetai_rate_find_match = new Sheetai_rate_find_match(18625);
    
        }
        /// <summary>
        /// base.Load is empty. Each sheet loads on its own, so one sheet's header count does not
        /// affect another.
        /// </summary>
        public override void Load()
        {
            base.Load();
            _Sheetparameters.Load();
    _SheetMain_Base.Load();
    _SheetMain_Tower.Load();
    _SheetTime_Upgrade.Load();
    _SheetUnlock.Load();
    _SheetUnit_Price.Load();
    _SheetType.Load();
    _SheetLand_Name.Load();
    _SheetGroup_Division.Load();
    _SheetUnlock_Pool.Load();
    _SheetAchievement.Load();
    _SheetTome.Load();
    _SheetDaily_Reward.Load();
    _Sheetdaily_special.Load();
    _Sheetai_rate_find_match.Load();
    
        }
        /// <summary>
        /// Releases all fifteen sheets before base.UnLoad forces a collection. Any sheet that found
        /// no records on load makes its own UnLoad throw on the array access.
        /// </summary>
        public override void UnLoad()
        {
            _Sheetparameters.UnLoad();
    _SheetMain_Base.UnLoad();
    _SheetMain_Tower.UnLoad();
    _SheetTime_Upgrade.UnLoad();
    _SheetUnlock.UnLoad();
    _SheetUnit_Price.UnLoad();
    _SheetType.UnLoad();
    _SheetLand_Name.UnLoad();
    _SheetGroup_Division.UnLoad();
    _SheetUnlock_Pool.UnLoad();
    _SheetAchievement.UnLoad();
    _SheetTome.UnLoad();
    _SheetDaily_Reward.UnLoad();
    _Sheetdaily_special.UnLoad();
    _Sheetai_rate_find_match.UnLoad();
    
            base.UnLoad();
        }

        #region Sheetparameters
        /// <summary>
        /// Parameters table. Each record is an Int32 id and three strings (parameter, value,
        /// description), so 10 bytes plus the characters.
        /// </summary>
        public class Sheetparameters : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetparameters(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	// parameter and value are both kept as text; this class does no parsing of value.
	_propertyDetail[i].parameter = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].value = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].description = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears all three strings of each record before dropping the array.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].parameter = null;
	_propertyDetail[i].value = null;
	_propertyDetail[i].description = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string parameter {get;set;}
	public string value {get;set;}
	public string description {get;set;}
	
            }
        }
        #endregion
        #region SheetMain_Base
        /// <summary>
        /// Main base table. Each record holds id, level, base_hp and base_dame as Int32, the target
        /// string, four floats and max_targets as Int32: 38 bytes plus the target's characters.
        /// </summary>
        public class SheetMain_Base : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetMain_Base(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].base_hp = reader.ReadInt32();
	_propertyDetail[i].base_dame = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	// aoe is a float in this table, read between hit_speed and max_targets.
	_propertyDetail[i].aoe = reader.ReadSingle();
	_propertyDetail[i].max_targets = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears target, the only string here.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int base_hp {get;set;}
	public int base_dame {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_find {get;set;}
	public float hit_speed {get;set;}
	public float aoe {get;set;}
	public int max_targets {get;set;}
	
            }
        }
        #endregion
        #region SheetMain_Tower
        /// <summary>
        /// Main tower table: id, level, tower_hp and tower_dame as Int32, target, then range,
        /// range_find and hit_speed as floats. That is 30 bytes plus the target's characters.
        /// </summary>
        public class SheetMain_Tower : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetMain_Tower(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].tower_hp = reader.ReadInt32();
	_propertyDetail[i].tower_dame = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int tower_hp {get;set;}
	public int tower_dame {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_find {get;set;}
	public float hit_speed {get;set;}
	
            }
        }
        #endregion
        #region SheetTime_Upgrade
        /// <summary>
        /// Upgrade timing table. Each record is id and level as Int32, time and stamina as floats,
        /// and cost as Int32: 20 bytes with no strings. From 7445 to the next offset, 7513, is 68
        /// bytes: 8 of header leave 60, room for exactly three records.
        /// </summary>
        public class SheetTime_Upgrade : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetTime_Upgrade(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].time = reader.ReadSingle();
	_propertyDetail[i].stamina = reader.ReadSingle();
	_propertyDetail[i].cost = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// The loop body is empty because there are no strings to clear, but it still reads
            /// Length, so the array must be set.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public float time {get;set;}
	public float stamina {get;set;}
	public int cost {get;set;}
	
            }
        }
        #endregion
        #region SheetUnlock
        /// <summary>
        /// Unlock table of ten Int32 values per record, 40 bytes fixed. The gap from 7513 to 8121
        /// is 608 bytes: 8 of header plus 600, exactly fifteen records.
        /// </summary>
        public class SheetUnlock : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetUnlock(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].exp_upgrade = reader.ReadInt32();
	_propertyDetail[i].winning_gold = reader.ReadInt32();
	_propertyDetail[i].gold_for_lvlup = reader.ReadInt32();
	_propertyDetail[i].exp_for_wall = reader.ReadInt32();
	_propertyDetail[i].exp_for_castle = reader.ReadInt32();
	// Group, Rank and Max_Energy follow the five exp and gold values. All are Int32, read in this
	// order.
	_propertyDetail[i].Group = reader.ReadInt32();
	_propertyDetail[i].Rank = reader.ReadInt32();
	_propertyDetail[i].Max_Energy = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// There are no strings to clear; the loop runs empty before the array is dropped.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int exp_upgrade {get;set;}
	public int winning_gold {get;set;}
	public int gold_for_lvlup {get;set;}
	public int exp_for_wall {get;set;}
	public int exp_for_castle {get;set;}
	public int Group {get;set;}
	public int Rank {get;set;}
	public int Max_Energy {get;set;}
	
            }
        }
        #endregion
        #region SheetUnit_Price
        /// <summary>
        /// Unit price table: an Int32 id, the hero string and an Int32 price, so 10 bytes plus the
        /// hero's characters.
        /// </summary>
        public class SheetUnit_Price : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetUnit_Price(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].hero = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].price = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].hero = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string hero {get;set;}
	public int price {get;set;}
	
            }
        }
        #endregion
        #region SheetType
        /// <summary>
        /// Type table: id and four strings (hero and three type columns), so 12 bytes plus the
        /// characters.
        /// </summary>
        public class SheetType : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetType(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].hero = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Type_1 = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Type_2 = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Type_3 = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears the hero string and all three type strings of every record.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].hero = null;
	_propertyDetail[i].Type_1 = null;
	_propertyDetail[i].Type_2 = null;
	_propertyDetail[i].Type_3 = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string hero {get;set;}
	public string Type_1 {get;set;}
	public string Type_2 {get;set;}
	public string Type_3 {get;set;}
	
            }
        }
        #endregion
        #region SheetLand_Name
        /// <summary>
        /// Land name table: id, name, an Int32 price and English, so 12 bytes plus the two strings'
        /// characters.
        /// </summary>
        public class SheetLand_Name : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetLand_Name(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].name = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].price = reader.ReadInt32();
	_propertyDetail[i].English = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].name = null;
	_propertyDetail[i].English = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string name {get;set;}
	public int price {get;set;}
	public string English {get;set;}
	
            }
        }
        #endregion
        #region SheetGroup_Division
        /// <summary>
        /// Group division table of six Int32 values per record, 24 bytes fixed. The gap from 9625
        /// to 9993 is 368 bytes: 8 of header plus 360, exactly fifteen records.
        /// </summary>
        public class SheetGroup_Division : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetGroup_Division(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        // The properties here are ID and Level in capitals; they are still read as
                        // the first two Int32 values.
                        _propertyDetail[i].ID = reader.ReadInt32();
	_propertyDetail[i].Level = reader.ReadInt32();
	_propertyDetail[i].Low_Min = reader.ReadInt32();
	_propertyDetail[i].Low_Max = reader.ReadInt32();
	_propertyDetail[i].High_Min = reader.ReadInt32();
	_propertyDetail[i].High_Max = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int ID {get;set;}
	public int Level {get;set;}
	public int Low_Min {get;set;}
	public int Low_Max {get;set;}
	public int High_Min {get;set;}
	public int High_Max {get;set;}
	
            }
        }
        #endregion
        #region SheetUnlock_Pool
        /// <summary>
        /// Unlock pool table: id and level as Int32, then const_unit and four pool strings, so 18
        /// bytes plus the characters.
        /// </summary>
        public class SheetUnlock_Pool : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetUnlock_Pool(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].const_unit = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Pool_1 = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Pool_2 = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Pool_3 = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Pool_4 = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears all five strings per record before dropping the array.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].const_unit = null;
	_propertyDetail[i].Pool_1 = null;
	_propertyDetail[i].Pool_2 = null;
	_propertyDetail[i].Pool_3 = null;
	_propertyDetail[i].Pool_4 = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public string const_unit {get;set;}
	public string Pool_1 {get;set;}
	public string Pool_2 {get;set;}
	public string Pool_3 {get;set;}
	public string Pool_4 {get;set;}
	
            }
        }
        #endregion
        #region SheetAchievement
        /// <summary>
        /// Achievement table: id, name, desc, nine Int32 values (three levels, then three gem and
        /// point pairs) and avatar_hero. That is 46 bytes plus the three strings' characters.
        /// </summary>
        public class SheetAchievement : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetAchievement(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].name = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].desc = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].lv1 = reader.ReadInt32();
	_propertyDetail[i].lv2 = reader.ReadInt32();
	_propertyDetail[i].lv3 = reader.ReadInt32();
	// Gem and Point values alternate, one pair per level: Gem_1 then Point_1, then the pairs for
	// levels 2 and 3.
	_propertyDetail[i].Gem_1 = reader.ReadInt32();
	_propertyDetail[i].Point_1 = reader.ReadInt32();
	_propertyDetail[i].Gem_2 = reader.ReadInt32();
	_propertyDetail[i].Point_2 = reader.ReadInt32();
	_propertyDetail[i].Gem_3 = reader.ReadInt32();
	_propertyDetail[i].Point_3 = reader.ReadInt32();
	// avatar_hero is the last field and the third string of the record.
	_propertyDetail[i].avatar_hero = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].name = null;
	_propertyDetail[i].desc = null;
	_propertyDetail[i].avatar_hero = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string name {get;set;}
	public string desc {get;set;}
	public int lv1 {get;set;}
	public int lv2 {get;set;}
	public int lv3 {get;set;}
	public int Gem_1 {get;set;}
	public int Point_1 {get;set;}
	public int Gem_2 {get;set;}
	public int Point_2 {get;set;}
	public int Gem_3 {get;set;}
	public int Point_3 {get;set;}
	public string avatar_hero {get;set;}
	
            }
        }
        #endregion
        #region SheetTome
        /// <summary>
        /// Tome table of four Int32 values per record, 16 bytes fixed. The gap from 16981 to 17069
        /// is 88 bytes: 8 of header plus 80, exactly five records.
        /// </summary>
        public class SheetTome : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetTome(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].lv = reader.ReadInt32();
	_propertyDetail[i].xp = reader.ReadInt32();
	_propertyDetail[i].trophy = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Empty loop, since there are no strings; the array must still be set.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int lv {get;set;}
	public int xp {get;set;}
	public int trophy {get;set;}
	
            }
        }
        #endregion
        #region SheetDaily_Reward
        /// <summary>
        /// Daily reward table: id, the Day string, five tome_xp and five tome_trophy values, then
        /// gem and treasure, all Int32. That is 54 bytes plus the Day characters.
        /// </summary>
        public class SheetDaily_Reward : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetDaily_Reward(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	// Day is read as a string, not a number, right after id.
	_propertyDetail[i].Day = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].tome_xp_1 = reader.ReadInt32();
	_propertyDetail[i].tome_xp_2 = reader.ReadInt32();
	_propertyDetail[i].tome_xp_3 = reader.ReadInt32();
	_propertyDetail[i].tome_xp_4 = reader.ReadInt32();
	_propertyDetail[i].tome_xp_5 = reader.ReadInt32();
	_propertyDetail[i].tome_trophy_1 = reader.ReadInt32();
	_propertyDetail[i].tome_trophy_2 = reader.ReadInt32();
	_propertyDetail[i].tome_trophy_3 = reader.ReadInt32();
	_propertyDetail[i].tome_trophy_4 = reader.ReadInt32();
	_propertyDetail[i].tome_trophy_5 = reader.ReadInt32();
	_propertyDetail[i].gem = reader.ReadInt32();
	_propertyDetail[i].treasure = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].Day = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string Day {get;set;}
	public int tome_xp_1 {get;set;}
	public int tome_xp_2 {get;set;}
	public int tome_xp_3 {get;set;}
	public int tome_xp_4 {get;set;}
	public int tome_xp_5 {get;set;}
	public int tome_trophy_1 {get;set;}
	public int tome_trophy_2 {get;set;}
	public int tome_trophy_3 {get;set;}
	public int tome_trophy_4 {get;set;}
	public int tome_trophy_5 {get;set;}
	public int gem {get;set;}
	public int treasure {get;set;}
	
            }
        }
        #endregion
        #region Sheetdaily_special
        /// <summary>
        /// Daily special table. Each record has no id: it starts with the Vip string, followed by
        /// four Int32 values, so 18 bytes plus the characters.
        /// </summary>
        public class Sheetdaily_special : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetdaily_special(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        // The first read of each record is a string prefix rather than an id,
                        // unlike most other sheets.
                        _propertyDetail[i].Vip = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].xp = reader.ReadInt32();
	_propertyDetail[i].xp_amount = reader.ReadInt32();
	_propertyDetail[i].trophy = reader.ReadInt32();
	_propertyDetail[i].trophy_amount = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].Vip = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public string Vip {get;set;}
	public int xp {get;set;}
	public int xp_amount {get;set;}
	public int trophy {get;set;}
	public int trophy_amount {get;set;}
	
            }
        }
        #endregion
        #region Sheetai_rate_find_match
        /// <summary>
        /// AI rate table in the overall group: six Int32 values, 24 bytes per record. It has the
        /// same layout as the AI group's sheet of the same name but is a separate type read from
        /// 18625. The gap to 18705 is 80 bytes: 8 of header plus three records.
        /// </summary>
        public class Sheetai_rate_find_match : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetai_rate_find_match(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].lv = reader.ReadInt32();
	_propertyDetail[i].ai = reader.ReadInt32();
	_propertyDetail[i].human = reader.ReadInt32();
	_propertyDetail[i].find_match_min_time = reader.ReadInt32();
	_propertyDetail[i].find_match_max_time = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// No strings to clear; the loop is empty and the array is then dropped.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int lv {get;set;}
	public int ai {get;set;}
	public int human {get;set;}
	public int find_match_min_time {get;set;}
	public int find_match_max_time {get;set;}
	
            }
        }
        #endregion
        
    }
    #endregion
    #region Fileundead_unit_design

    /// <summary>
    /// Seven undead sheets at offsets 18705 to 20318. The AI group starts at 20614.
    /// </summary>
    public class Fileundead_unit_design : ClassFile
    {
    public SheetSummary _SheetSummary;
    public SheetFletcher _SheetFletcher;
    public SheetSkeleton _SheetSkeleton;
    public SheetNecromancer _SheetNecromancer;
    public SheetDragon _SheetDragon;
    public SheetBoombat _SheetBoombat;
    public SheetBoomship _SheetBoomship;
    
        /// <summary>
        /// The offsets rise in declaration order, continuing from the overall group's last sheet.
        /// </summary>
        public Fileundead_unit_design()
        {
            _SheetSummary = new SheetSummary(18705);
    _SheetFletcher = new SheetFletcher(19174);
    _SheetSkeleton = new SheetSkeleton(19374);
    _SheetNecromancer = new SheetNecromancer(19550);
    _SheetDragon = new SheetDragon(19846);
    _SheetBoombat = new SheetBoombat(20070);
    _SheetBoomship = new SheetBoomship(20318);
    
        }
        /// <summary>
        /// base.Load is empty. Each sheet then reads its own block.
        /// </summary>
        public override void Load()
        {
            base.Load();
            _SheetSummary.Load();
    _SheetFletcher.Load();
    _SheetSkeleton.Load();
    _SheetNecromancer.Load();
    _SheetDragon.Load();
    _SheetBoombat.Load();
    _SheetBoomship.Load();
    
        }
        /// <summary>
        /// Sheets are released first so the collection in base.UnLoad can reclaim them.
        /// </summary>
        public override void UnLoad()
        {
            _SheetSummary.UnLoad();
    _SheetFletcher.UnLoad();
    _SheetSkeleton.UnLoad();
    _SheetNecromancer.UnLoad();
    _SheetDragon.UnLoad();
    _SheetBoombat.UnLoad();
    _SheetBoomship.UnLoad();
    
            base.UnLoad();
        }

        #region SheetSummary
        /// <summary>
        /// Undead summary with the same layout as the other summaries, 30 bytes plus five strings'
        /// characters, and English capitalised.
        /// </summary>
        public class SheetSummary : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetSummary(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].name = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].level_available = reader.ReadInt32();
	_propertyDetail[i].type = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].unit = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].stars = reader.ReadInt32();
	_propertyDetail[i].mass = reader.ReadSingle();
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].desc = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].English = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears all five summary strings per record.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].name = null;
	_propertyDetail[i].type = null;
	_propertyDetail[i].unit = null;
	_propertyDetail[i].desc = null;
	_propertyDetail[i].English = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string name {get;set;}
	public int level_available {get;set;}
	public string type {get;set;}
	public string unit {get;set;}
	public int stars {get;set;}
	public float mass {get;set;}
	public float range {get;set;}
	public string desc {get;set;}
	public string English {get;set;}
	
            }
        }
        #endregion
        #region SheetFletcher
        /// <summary>
        /// Fletcher table with the plain 50-byte-plus-target layout, read from 19174.
        /// </summary>
        public class SheetFletcher : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetFletcher(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	_propertyDetail[i].size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	
            }
        }
        #endregion
        #region SheetSkeleton
        /// <summary>
        /// Skeleton table with the plain layout, read from 19374.
        /// </summary>
        public class SheetSkeleton : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetSkeleton(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	_propertyDetail[i].size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	
            }
        }
        #endregion
        #region SheetNecromancer
        /// <summary>
        /// Necromancer table: the Treant-style fields (with cooldown), then a second set of stats
        /// for the skeletons it summons, including a second target string. That is 84 bytes plus
        /// both targets' characters per record.
        /// </summary>
        public class SheetNecromancer : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetNecromancer(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	_propertyDetail[i].cooldown = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	_propertyDetail[i].size = reader.ReadInt32();
	// The fields ending in _ske start here, directly after size, and follow their own order: hit
	// point, damage, target, two ranges, two speeds, size.
	_propertyDetail[i].hit_point_ske = reader.ReadInt32();
	_propertyDetail[i].damage_ske = reader.ReadInt32();
	// A second length-prefixed string in mid-record, so its length also moves the position of the
	// floats after it.
	_propertyDetail[i].target_ske = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range_ske = reader.ReadSingle();
	_propertyDetail[i].range_find_ske = reader.ReadSingle();
	_propertyDetail[i].hit_speed_ske = reader.ReadSingle();
	// movespeed_ske is read as a float like the other _ske speeds.
	_propertyDetail[i].movespeed_ske = reader.ReadSingle();
	_propertyDetail[i].size_ske = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears both string fields, target and target_ske, for every record.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	_propertyDetail[i].target_ske = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float cooldown {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	public int hit_point_ske {get;set;}
	public int damage_ske {get;set;}
	public string target_ske {get;set;}
	public float range_ske {get;set;}
	public float range_find_ske {get;set;}
	public float hit_speed_ske {get;set;}
	public float movespeed_ske {get;set;}
	public int size_ske {get;set;}
	
            }
        }
        #endregion
        #region SheetDragon
        /// <summary>
        /// Dragon table: Cleave_Dame as an Int32 after Damage, and Range_Dame as a float after
        /// Range_Find, giving 58 bytes plus the target's characters.
        /// </summary>
        public class SheetDragon : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetDragon(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].Cost = reader.ReadInt32();
	_propertyDetail[i].Hit_Point = reader.ReadInt32();
	_propertyDetail[i].Damage = reader.ReadInt32();
	_propertyDetail[i].Cleave_Dame = reader.ReadInt32();
	_propertyDetail[i].Target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Range = reader.ReadSingle();
	_propertyDetail[i].Range_Back = reader.ReadSingle();
	_propertyDetail[i].Range_Find = reader.ReadSingle();
	// Range_Dame is a float here, whereas the human Priest reads a field of the same name as
	// Int32.
	_propertyDetail[i].Range_Dame = reader.ReadSingle();
	_propertyDetail[i].Hit_Speed = reader.ReadSingle();
	_propertyDetail[i].Move_Speed = reader.ReadSingle();
	_propertyDetail[i].Deploy_Time = reader.ReadSingle();
	_propertyDetail[i].Size = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].Target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int Cost {get;set;}
	public int Hit_Point {get;set;}
	public int Damage {get;set;}
	public int Cleave_Dame {get;set;}
	public string Target {get;set;}
	public float Range {get;set;}
	public float Range_Back {get;set;}
	public float Range_Find {get;set;}
	public float Range_Dame {get;set;}
	public float Hit_Speed {get;set;}
	public float Move_Speed {get;set;}
	public float Deploy_Time {get;set;}
	public int Size {get;set;}
	
            }
        }
        #endregion
        #region SheetBoombat
        /// <summary>
        /// Boombat table: range_dame after range_find, and three slow floats after size, giving 66
        /// bytes plus the target's characters.
        /// </summary>
        public class SheetBoombat : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetBoombat(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	_propertyDetail[i].range_dame = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	_propertyDetail[i].size = reader.ReadInt32();
	// slow_duration, slow_percent and slow_atk come after size and close the record, all read as
	// floats.
	_propertyDetail[i].slow_duration = reader.ReadSingle();
	_propertyDetail[i].slow_percent = reader.ReadSingle();
	_propertyDetail[i].slow_atk = reader.ReadSingle();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float range_dame {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size {get;set;}
	public float slow_duration {get;set;}
	public float slow_percent {get;set;}
	public float slow_atk {get;set;}
	
            }
        }
        #endregion
        #region SheetBoomship
        /// <summary>
        /// Boomship table: cleave_dame after damage, range_dame among the floats, then
        /// size_explode, size, cooldown, size_summon and three slow floats. That is 82 bytes plus
        /// the target's characters.
        /// </summary>
        public class SheetBoomship : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetBoomship(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].level = reader.ReadInt32();
	_propertyDetail[i].cost = reader.ReadInt32();
	_propertyDetail[i].hit_point = reader.ReadInt32();
	_propertyDetail[i].damage = reader.ReadInt32();
	_propertyDetail[i].cleave_dame = reader.ReadInt32();
	_propertyDetail[i].target = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].range = reader.ReadSingle();
	_propertyDetail[i].range_back = reader.ReadSingle();
	_propertyDetail[i].range_find = reader.ReadSingle();
	_propertyDetail[i].range_dame = reader.ReadSingle();
	_propertyDetail[i].hit_speed = reader.ReadSingle();
	_propertyDetail[i].move_speed = reader.ReadSingle();
	_propertyDetail[i].deploy_time = reader.ReadSingle();
	// size_explode is read before size. Both are Int32, so swapping these reads would swap the
	// values without any error.
	_propertyDetail[i].size_explode = reader.ReadInt32();
	_propertyDetail[i].size = reader.ReadInt32();
	_propertyDetail[i].cooldown = reader.ReadSingle();
	// size_summon is an Int32 between the float cooldown and the slow floats.
	_propertyDetail[i].size_summon = reader.ReadInt32();
	_propertyDetail[i].slow_duration = reader.ReadSingle();
	_propertyDetail[i].slow_percent = reader.ReadSingle();
	_propertyDetail[i].slow_atk = reader.ReadSingle();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].target = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int level {get;set;}
	public int cost {get;set;}
	public int hit_point {get;set;}
	public int damage {get;set;}
	public int cleave_dame {get;set;}
	public string target {get;set;}
	public float range {get;set;}
	public float range_back {get;set;}
	public float range_find {get;set;}
	public float range_dame {get;set;}
	public float hit_speed {get;set;}
	public float move_speed {get;set;}
	public float deploy_time {get;set;}
	public int size_explode {get;set;}
	public int size {get;set;}
	public float cooldown {get;set;}
	public int size_summon {get;set;}
	public float slow_duration {get;set;}
	public float slow_percent {get;set;}
	public float slow_atk {get;set;}
	
            }
        }
        #endregion
        
    }
    #endregion
    #region Fileai_design

    /// <summary>
    /// Six AI sheets at offsets 20614 to 31439. The text group follows at 31519.
    /// </summary>
    public class Fileai_design : ClassFile
    {
    public SheetSheet1 _SheetSheet1;
    public SheetSheet2 _SheetSheet2;
    public Sheetatk_def_percent _Sheetatk_def_percent;
    public Sheetai_level _Sheetai_level;
    public SheetReady_Team _SheetReady_Team;
    public Sheetai_rate_find_match _Sheetai_rate_find_match;
    
        /// <summary>
        /// The offsets rise in declaration order. The last sheet repeats the overall group's rate
        /// layout at a different offset.
        /// </summary>
        public Fileai_design()
        {
            _SheetSheet1 = new SheetSheet1(20614);
    _SheetSheet2 = new SheetSheet2(28239);
    _Sheetatk_def_percent = new Sheetatk_def_percent(29553);
    _Sheetai_level = new Sheetai_level(29749);
    _SheetReady_Team = new SheetReady_Team(29877);
    _Sheetai_rate_find_match = new Sheetai_rate_find_match(31439);
    
        }
        /// <summary>
        /// base.Load is empty; each sheet then seeks and reads by itself.
        /// </summary>
        public override void Load()
        {
            base.Load();
            _SheetSheet1.Load();
    _SheetSheet2.Load();
    _Sheetatk_def_percent.Load();
    _Sheetai_level.Load();
    _SheetReady_Team.Load();
    _Sheetai_rate_find_match.Load();
    
        }
        /// <summary>
        /// All six sheets release their arrays before the forced collection in base.UnLoad.
        /// </summary>
        public override void UnLoad()
        {
            _SheetSheet1.UnLoad();
    _SheetSheet2.UnLoad();
    _Sheetatk_def_percent.UnLoad();
    _Sheetai_level.UnLoad();
    _SheetReady_Team.UnLoad();
    _Sheetai_rate_find_match.UnLoad();
    
            base.UnLoad();
        }

        #region SheetSheet1
        /// <summary>
        /// First AI table: id, four strings (unit, phase, position, place) and seven Int32 values,
        /// so 40 bytes plus the characters.
        /// </summary>
        public class SheetSheet1 : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetSheet1(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].unit = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].phase = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].position = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].place = new string(reader.ReadChars(reader.ReadInt16()));
	// The seven Int32 columns from here on are read back to back in this order.
	_propertyDetail[i].group_of_melee = reader.ReadInt32();
	_propertyDetail[i].group_of_range = reader.ReadInt32();
	_propertyDetail[i].the_wall = reader.ReadInt32();
	_propertyDetail[i].tanker = reader.ReadInt32();
	_propertyDetail[i].farthest_unit_which_atk_tower = reader.ReadInt32();
	_propertyDetail[i].atk_unit = reader.ReadInt32();
	_propertyDetail[i].atk_melee_unit = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears the four strings of every record.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].unit = null;
	_propertyDetail[i].phase = null;
	_propertyDetail[i].position = null;
	_propertyDetail[i].place = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string unit {get;set;}
	public string phase {get;set;}
	public string position {get;set;}
	public string place {get;set;}
	public int group_of_melee {get;set;}
	public int group_of_range {get;set;}
	public int the_wall {get;set;}
	public int tanker {get;set;}
	public int farthest_unit_which_atk_tower {get;set;}
	public int atk_unit {get;set;}
	public int atk_melee_unit {get;set;}
	
            }
        }
        #endregion
        #region SheetSheet2
        /// <summary>
        /// Second AI table: id plus six strings (Unit and Top1 to Top5), so 16 bytes plus the
        /// characters.
        /// </summary>
        public class SheetSheet2 : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetSheet2(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].Unit = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Top1 = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Top2 = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Top3 = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Top4 = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Top5 = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears all six strings per record.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].Unit = null;
	_propertyDetail[i].Top1 = null;
	_propertyDetail[i].Top2 = null;
	_propertyDetail[i].Top3 = null;
	_propertyDetail[i].Top4 = null;
	_propertyDetail[i].Top5 = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string Unit {get;set;}
	public string Top1 {get;set;}
	public string Top2 {get;set;}
	public string Top3 {get;set;}
	public string Top4 {get;set;}
	public string Top5 {get;set;}
	
            }
        }
        #endregion
        #region Sheetatk_def_percent
        /// <summary>
        /// Attack and defence table: id, the ai_condition string and four floats, so 22 bytes plus
        /// the condition's characters.
        /// </summary>
        public class Sheetatk_def_percent : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetatk_def_percent(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].ai_condition = new string(reader.ReadChars(reader.ReadInt16()));
	// atk, def and the two upgrade values are read as floats.
	_propertyDetail[i].atk = reader.ReadSingle();
	_propertyDetail[i].def = reader.ReadSingle();
	_propertyDetail[i].atk_upgrade = reader.ReadSingle();
	_propertyDetail[i].def_upgrade = reader.ReadSingle();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].ai_condition = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string ai_condition {get;set;}
	public float atk {get;set;}
	public float def {get;set;}
	public float atk_upgrade {get;set;}
	public float def_upgrade {get;set;}
	
            }
        }
        #endregion
        #region Sheetai_level
        /// <summary>
        /// AI level table: id and AI_Level as Int32 and four float delays, 24 bytes fixed. The gap
        /// from 29749 to 29877 is 128 bytes: 8 of header plus 120, exactly five records.
        /// </summary>
        public class Sheetai_level : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetai_level(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].AI_Level = reader.ReadInt32();
	// Each delay is read as a min and max pair, reaction first, then upgrade.
	_propertyDetail[i].reaction_delay_min = reader.ReadSingle();
	_propertyDetail[i].reaction_delay_max = reader.ReadSingle();
	_propertyDetail[i].upgrade_delay_min = reader.ReadSingle();
	_propertyDetail[i].upgrade_delay_max = reader.ReadSingle();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// No strings; the loop runs empty and needs the array set.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int AI_Level {get;set;}
	public float reaction_delay_min {get;set;}
	public float reaction_delay_max {get;set;}
	public float upgrade_delay_min {get;set;}
	public float upgrade_delay_max {get;set;}
	
            }
        }
        #endregion
        #region SheetReady_Team
        /// <summary>
        /// Ready team table: ID and Lv as Int32, then five unit strings, so 18 bytes plus the
        /// characters.
        /// </summary>
        public class SheetReady_Team : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public SheetReady_Team(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].ID = reader.ReadInt32();
	_propertyDetail[i].Lv = reader.ReadInt32();
	_propertyDetail[i].Unit_1 = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Unit_2 = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Unit_3 = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Unit_4 = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].Unit_5 = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears the five unit strings; ID and Lv are numbers and need nothing.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].Unit_1 = null;
	_propertyDetail[i].Unit_2 = null;
	_propertyDetail[i].Unit_3 = null;
	_propertyDetail[i].Unit_4 = null;
	_propertyDetail[i].Unit_5 = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int ID {get;set;}
	public int Lv {get;set;}
	public string Unit_1 {get;set;}
	public string Unit_2 {get;set;}
	public string Unit_3 {get;set;}
	public string Unit_4 {get;set;}
	public string Unit_5 {get;set;}
	
            }
        }
        #endregion
        #region Sheetai_rate_find_match
        /// <summary>
        /// AI rate table with six Int32 values, 24 bytes per record, read from 31439. The gap to
        /// the next offset, 31519, is 80 bytes: 8 of header plus three records.
        /// </summary>
        public class Sheetai_rate_find_match : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetai_rate_find_match(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].lv = reader.ReadInt32();
	_propertyDetail[i].ai = reader.ReadInt32();
	_propertyDetail[i].human = reader.ReadInt32();
	_propertyDetail[i].find_match_min_time = reader.ReadInt32();
	_propertyDetail[i].find_match_max_time = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Empty loop, then the array is dropped and the counts reset.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int lv {get;set;}
	public int ai {get;set;}
	public int human {get;set;}
	public int find_match_min_time {get;set;}
	public int find_match_max_time {get;set;}
	
            }
        }
        #endregion
        
    }
    #endregion
    #region Filetext_design

    /// <summary>
    /// Four text sheets at offsets 31519 to 39329. The IAP group starts at 40312.
    /// </summary>
    public class Filetext_design : ClassFile
    {
    public Sheetparameters _Sheetparameters;
    public Sheetname _Sheetname;
    public Sheetadvices _Sheetadvices;
    public Sheetspecial_thanks _Sheetspecial_thanks;
    
        /// <summary>
        /// Sheetadvices at 39321 and Sheetspecial_thanks at 39329 are only 8 bytes apart, the size
        /// of one header.
        /// </summary>
        public Filetext_design()
        {
            _Sheetparameters = new Sheetparameters(31519);
    _Sheetname = new Sheetname(38213);
    _Sheetadvices = new Sheetadvices(39321);
    _Sheetspecial_thanks = new Sheetspecial_thanks(39329);
    
        }
        /// <summary>
        /// base.Load is empty; the four sheets then load one after another.
        /// </summary>
        public override void Load()
        {
            base.Load();
            _Sheetparameters.Load();
    _Sheetname.Load();
    _Sheetadvices.Load();
    _Sheetspecial_thanks.Load();
    
        }
        /// <summary>
        /// Releases the four sheets, then collects.
        /// </summary>
        public override void UnLoad()
        {
            _Sheetparameters.UnLoad();
    _Sheetname.UnLoad();
    _Sheetadvices.UnLoad();
    _Sheetspecial_thanks.UnLoad();
    
            base.UnLoad();
        }

        #region Sheetparameters
        /// <summary>
        /// Text parameter table: id and three strings (text, text_id, desc), so 10 bytes plus the
        /// characters.
        /// </summary>
        public class Sheetparameters : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetparameters(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].text = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].text_id = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].desc = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears all three strings per record.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].text = null;
	_propertyDetail[i].text_id = null;
	_propertyDetail[i].desc = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string text {get;set;}
	public string text_id {get;set;}
	public string desc {get;set;}
	
            }
        }
        #endregion
        #region Sheetname
        /// <summary>
        /// Name table: id, text and text_id, so 8 bytes plus the characters.
        /// </summary>
        public class Sheetname : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetname(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].text = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].text_id = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears text and text_id for every record.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].text = null;
	_propertyDetail[i].text_id = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string text {get;set;}
	public string text_id {get;set;}
	
            }
        }
        #endregion
        #region Sheetadvices
        /// <summary>
        /// Advices table with empty records: nothing is read per record, and the next sheet begins
        /// only 8 bytes after this offset.
        /// </summary>
        public class Sheetadvices : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetadvices(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        // Creates each record empty without reading, so the reader does not move
                        // past the header.
                        _propertyDetail[i] = new PropertyDetail();
                        
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                // The null test lets this run even when Load created no array.
                for (int i = 0; _propertyDetail != null && i < _propertyDetail.Length; i++)
                {
                    
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                
            }
        }
        #endregion
        #region Sheetspecial_thanks
        /// <summary>
        /// Special thanks table with the same layout as the name table, 8 bytes plus the two
        /// strings' characters.
        /// </summary>
        public class Sheetspecial_thanks : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetspecial_thanks(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].text = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].text_id = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears both strings before dropping the array.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].text = null;
	_propertyDetail[i].text_id = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string text {get;set;}
	public string text_id {get;set;}
	
            }
        }
        #endregion
        
    }
    #endregion
    #region Fileiap_design

    /// <summary>
    /// Three purchase and treasure sheets at offsets 40312, 42107 and 42405.
    /// </summary>
    public class Fileiap_design : ClassFile
    {
    public Sheetiap _Sheetiap;
    public Sheettreasure_tome_chance _Sheettreasure_tome_chance;
    public Sheettreasure_achievement _Sheettreasure_achievement;
    
        public Fileiap_design()
        {
            _Sheetiap = new Sheetiap(40312);
    _Sheettreasure_tome_chance = new Sheettreasure_tome_chance(42107);
    _Sheettreasure_achievement = new Sheettreasure_achievement(42405);
    
        }
        /// <summary>
        /// base.Load is empty; each sheet reads from its own offset.
        /// </summary>
        public override void Load()
        {
            base.Load();
            _Sheetiap.Load();
    _Sheettreasure_tome_chance.Load();
    _Sheettreasure_achievement.Load();
    
        }
        public override void UnLoad()
        {
            _Sheetiap.UnLoad();
    _Sheettreasure_tome_chance.UnLoad();
    _Sheettreasure_achievement.UnLoad();
    
            base.UnLoad();
        }

        #region Sheetiap
        /// <summary>
        /// Purchase table: id, name and id_store strings, an Int32 value and a float price, so 16
        /// bytes plus the characters.
        /// </summary>
        public class Sheetiap : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetiap(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].name = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].id_store = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].value = reader.ReadInt32();
	// price is read as a float, while value above is an Int32.
	_propertyDetail[i].price = reader.ReadSingle();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears name and id_store per record.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].name = null;
	_propertyDetail[i].id_store = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string name {get;set;}
	public string id_store {get;set;}
	public int value {get;set;}
	public float price {get;set;}
	
            }
        }
        #endregion
        #region Sheettreasure_tome_chance
        /// <summary>
        /// Chance table: id, the item string and an Int32 chance, so 10 bytes plus the item's
        /// characters.
        /// </summary>
        public class Sheettreasure_tome_chance : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheettreasure_tome_chance(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].item = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].chance = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].item = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string item {get;set;}
	public int chance {get;set;}
	
            }
        }
        #endregion
        #region Sheettreasure_achievement
        /// <summary>
        /// Achievement treasure table: id, item, then min_amount, max_amount and chance as Int32,
        /// so 18 bytes plus the item's characters.
        /// </summary>
        public class Sheettreasure_achievement : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheettreasure_achievement(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].item = new string(reader.ReadChars(reader.ReadInt16()));
	// min_amount comes before max_amount in the stream.
	_propertyDetail[i].min_amount = reader.ReadInt32();
	_propertyDetail[i].max_amount = reader.ReadInt32();
	_propertyDetail[i].chance = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].item = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string item {get;set;}
	public int min_amount {get;set;}
	public int max_amount {get;set;}
	public int chance {get;set;}
	
            }
        }
        #endregion
        
    }
    #endregion
    #region Filetreasure_design

    /// <summary>
    /// Two treasure sheets at 42548 and 42644. The tournament group's first sheet is at 42652.
    /// </summary>
    public class Filetreasure_design : ClassFile
    {
    public Sheetachievement_treasure _Sheetachievement_treasure;
    public Sheetdaily_treasure _Sheetdaily_treasure;
    
        public Filetreasure_design()
        {
            _Sheetachievement_treasure = new Sheetachievement_treasure(42548);
    _Sheetdaily_treasure = new Sheetdaily_treasure(42644);
    
        }
        /// <summary>
        /// base.Load is empty; both sheets then load.
        /// </summary>
        public override void Load()
        {
            base.Load();
            _Sheetachievement_treasure.Load();
    _Sheetdaily_treasure.Load();
    
        }
        public override void UnLoad()
        {
            _Sheetachievement_treasure.UnLoad();
    _Sheetdaily_treasure.UnLoad();
    
            base.UnLoad();
        }

        #region Sheetachievement_treasure
        /// <summary>
        /// Achievement treasure table with the same 10-byte-plus-item layout as the IAP group's
        /// chance table, read from 42548.
        /// </summary>
        public class Sheetachievement_treasure : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetachievement_treasure(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].item = new string(reader.ReadChars(reader.ReadInt16()));
	_propertyDetail[i].chance = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].item = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string item {get;set;}
	public int chance {get;set;}
	
            }
        }
        #endregion
        #region Sheetdaily_treasure
        /// <summary>
        /// Daily treasure table with empty records. The next offset, 42652, is only 8 bytes on from
        /// 42644, the size of the header alone.
        /// </summary>
        public class Sheetdaily_treasure : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetdaily_treasure(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        // Records are allocated but nothing is read into them.
                        _propertyDetail[i] = new PropertyDetail();
                        
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                // The null test in the loop condition covers the case where Load never set the
                // array.
                for (int i = 0; _propertyDetail != null && i < _propertyDetail.Length; i++)
                {
                    
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                
            }
        }
        #endregion
        
    }
    #endregion
    #region Filetournament_design

    /// <summary>
    /// Five tournament sheets at offsets 42652 to 43072, the highest offsets in the asset.
    /// </summary>
    public class Filetournament_design : ClassFile
    {
    public Sheetparam _Sheetparam;
    public Sheetdaily_tournament _Sheetdaily_tournament;
    public Sheetweekend_tournament _Sheetweekend_tournament;
    public Sheetultimate_reward_set_daily _Sheetultimate_reward_set_daily;
    public Sheetultimate_reward_set_weekend _Sheetultimate_reward_set_weekend;
    
        public Filetournament_design()
        {
            _Sheetparam = new Sheetparam(42652);
    _Sheetdaily_tournament = new Sheetdaily_tournament(42844);
    _Sheetweekend_tournament = new Sheetweekend_tournament(42908);
    _Sheetultimate_reward_set_daily = new Sheetultimate_reward_set_daily(43000);
    _Sheetultimate_reward_set_weekend = new Sheetultimate_reward_set_weekend(43072);
    
        }
        /// <summary>
        /// base.Load is empty; each of the five sheets then loads.
        /// </summary>
        public override void Load()
        {
            base.Load();
            _Sheetparam.Load();
    _Sheetdaily_tournament.Load();
    _Sheetweekend_tournament.Load();
    _Sheetultimate_reward_set_daily.Load();
    _Sheetultimate_reward_set_weekend.Load();
    
        }
        /// <summary>
        /// Releases all five sheets before the forced collection.
        /// </summary>
        public override void UnLoad()
        {
            _Sheetparam.UnLoad();
    _Sheetdaily_tournament.UnLoad();
    _Sheetweekend_tournament.UnLoad();
    _Sheetultimate_reward_set_daily.UnLoad();
    _Sheetultimate_reward_set_weekend.UnLoad();
    
            base.UnLoad();
        }

        #region Sheetparam
        /// <summary>
        /// Tournament parameter table: id, the param string, an Int32 value and desc, so 12 bytes
        /// plus the characters. Unlike the overall parameters table, value here is read as a
        /// number.
        /// </summary>
        public class Sheetparam : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetparam(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].param = new string(reader.ReadChars(reader.ReadInt16()));
	// value is an Int32 read between the two strings.
	_propertyDetail[i].value = reader.ReadInt32();
	_propertyDetail[i].desc = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].param = null;
	_propertyDetail[i].desc = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string param {get;set;}
	public int value {get;set;}
	public string desc {get;set;}
	
            }
        }
        #endregion
        #region Sheetdaily_tournament
        /// <summary>
        /// Daily tournament table of seven Int32 values per record, 28 bytes fixed. The gap from
        /// 42844 to 42908 is 64 bytes: 8 of header plus 56, exactly two records.
        /// </summary>
        public class Sheetdaily_tournament : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetdaily_tournament(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].victory_number = reader.ReadInt32();
	_propertyDetail[i].gem = reader.ReadInt32();
	_propertyDetail[i].xp_book_lv = reader.ReadInt32();
	_propertyDetail[i].amount_xp = reader.ReadInt32();
	_propertyDetail[i].trophy_book_lv = reader.ReadInt32();
	_propertyDetail[i].amount_trophy = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// No strings; the loop is empty before the array is dropped.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int victory_number {get;set;}
	public int gem {get;set;}
	public int xp_book_lv {get;set;}
	public int amount_xp {get;set;}
	public int trophy_book_lv {get;set;}
	public int amount_trophy {get;set;}
	
            }
        }
        #endregion
        #region Sheetweekend_tournament
        /// <summary>
        /// Weekend tournament table with the same seven-Int32 layout. The gap from 42908 to 43000
        /// is 92 bytes: 8 of header plus 84, exactly three records.
        /// </summary>
        public class Sheetweekend_tournament : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetweekend_tournament(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].victory_number = reader.ReadInt32();
	_propertyDetail[i].gem = reader.ReadInt32();
	_propertyDetail[i].xp_book_lv = reader.ReadInt32();
	_propertyDetail[i].amount_xp = reader.ReadInt32();
	_propertyDetail[i].trophy_book_lv = reader.ReadInt32();
	_propertyDetail[i].amount_trophy = reader.ReadInt32();
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public int victory_number {get;set;}
	public int gem {get;set;}
	public int xp_book_lv {get;set;}
	public int amount_xp {get;set;}
	public int trophy_book_lv {get;set;}
	public int amount_trophy {get;set;}
	
            }
        }
        #endregion
        #region Sheetultimate_reward_set_daily
        /// <summary>
        /// Daily reward set table: id and the name_set string, so 6 bytes plus the characters.
        /// </summary>
        public class Sheetultimate_reward_set_daily : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetultimate_reward_set_daily(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].name_set = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].name_set = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string name_set {get;set;}
	
            }
        }
        #endregion
        #region Sheetultimate_reward_set_weekend
        /// <summary>
        /// Weekend reward set table with the same layout, read from 43072, the last offset in the
        /// asset.
        /// </summary>
        public class Sheetultimate_reward_set_weekend : ClassSheet
        {
            public PropertyDetail[] _propertyDetail;

            public Sheetultimate_reward_set_weekend(int beginByte):base(beginByte)
            {
            }
            public override void Load()
            {
                base.Load();
                if (totalData > 0)
                {
                    _propertyDetail = new PropertyDetail[totalData];
                    for (int i = 0; i < _propertyDetail.Length; i++)
                    {
                        _propertyDetail[i] = new PropertyDetail();
                        _propertyDetail[i].id = reader.ReadInt32();
	_propertyDetail[i].name_set = new string(reader.ReadChars(reader.ReadInt16()));
	

                    }
                    reader.Close();
                }
            }
            /// <summary>
            /// Clears name_set for every record, then the array and counts.
            /// </summary>
            public override void UnLoad()
            {

                for (int i = 0; i < _propertyDetail.Length; i++)
                {
                    _propertyDetail[i].name_set = null;
	
                }
                _propertyDetail = null;

                base.UnLoad();
            }
            public class PropertyDetail : ClassProperty
            {
                public PropertyDetail()
                {
                }
                public int id {get;set;}
	public string name_set {get;set;}
	
            }
        }
        #endregion
        
    }
    #endregion
    
    #endregion

}
