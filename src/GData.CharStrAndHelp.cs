/*
 * Reads game data tables from text assets as coroutine steps, and fills static collections of
 * GData with them. Each public Load method returns a new hand-written enumerator. Its first
 * MoveNext creates a PacketData and yields whatever LoadTextAstData returns. Its second MoveNext
 * decodes that packet into one shared dictionary or list. It then clears and drops the packet and
 * calls UI_Downloading.GoNext. The collections live on GData and are not owned by any one
 * enumerator. Running a loader again therefore rebuilds its data, or adds to it in the case of
 * character strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class GData
{
    private sealed partial class fn : IEnumerator, IDisposable, IEnumerator<object>
    {
        [MethodImpl (MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public void Dispose ()
        {
            this.state = -1;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public void Reset ()
        {
            throw new NotSupportedException ();
        }
    }

    // The rest of fn: no file holds the steps of this iterator and nothing creates it, so it
    // ends at once.
    private sealed partial class fn
    {
        internal int state;

        object IEnumerator<object>.Current { get { return null; } }

        object IEnumerator.Current { get { return null; } }

        public bool MoveNext ()
        {
            this.state = -1;
            return false;
        }
    }

    /// <summary>
    /// Each call builds a fresh enumerator in state 0. Nothing is read until the caller's first
    /// MoveNext.
    /// </summary>
    public static IEnumerator LoadCharStrData () { return new LoadCharStrEnumerator (); }

    public static IEnumerator LoadRobberyData () { return new LoadRobberyEnumerator (); }

    public static IEnumerator LoadFacilityLevelData () { return new LoadFacilityLevelEnumerator (); }

    public static IEnumerator LoadHelpStrData () { return new LoadHelpStrEnumerator (); }

    public static IEnumerator LoadHelpKeywordControl () { return new LoadHelpKeywordEnumerator (); }

    /// <summary>
    /// Loads character records into mCharStrDic and collects the distinct illustrator and vocal
    /// names they mention.
    /// </summary>
    private sealed class LoadCharStrEnumerator : IEnumerator, IDisposable, IEnumerator<object>
    {
        /// <summary>
        /// All working values are fields. Only packet must outlive one MoveNext call: it is created
        /// in step 0 and read in step 1.
        /// </summary>
        internal PacketData packet;
        internal uint charCount;
        internal int charIndex;
        internal TCharStrData charData;
        /// <summary>
        /// 0 means not started, 1 means waiting on the yielded load, and -1 means finished.
        /// </summary>
        internal int state;
        internal object current;

        [MethodImpl (MethodImplOptions.NoInlining)]
        public LoadCharStrEnumerator ()
        {
            Abv9LVGLme6DnuTi2C.QG1JNMDDCVMQeEY2Tq.jja ();
        }

        object IEnumerator<object>.Current {
            [MethodImpl (MethodImplOptions.NoInlining)]
            [DebuggerHidden]
            get {
                return this.current;
            }
        }

        object IEnumerator.Current {
            [MethodImpl (MethodImplOptions.NoInlining)]
            [DebuggerHidden]
            get {
                return this.current;
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public bool MoveNext ()
        {
            // The state is taken and set to -1 before any work. If parsing throws, the enumerator
            // is left finished and later calls return false. The uint cast turns -1 into
            // 4294967295, which lands in the default branch.
            uint previousState = (uint)this.state;
            this.state = -1;
            switch (previousState) {
            case 0:
                this.packet = new PacketData ();
                // The yielded value is the result of LoadTextAstData. The caller is expected to
                // wait on it before calling MoveNext again, because step 1 reads the packet
                // straight away.
                this.current = this.packet.LoadTextAstData (X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH (100242));
                this.state = 1;
                return true;
            case 1:
                // Layout: a uint record count, then for each record a ushort id and four strings
                // (name, info, illustrator, vocal). The dictionary is not cleared first, so
                // entries from an earlier run stay.
                this.charCount = this.packet.Get<uint> (false);
                for (this.charIndex = 0; this.charIndex < this.charCount; this.charIndex++) {
                    this.charData = new TCharStrData (true);
                    this.charData.charID = this.packet.Get<ushort> (false);
                    this.charData.charName = this.packet.Get<string> (true);
                    this.charData.charInfo = this.packet.Get<string> (true);
                    this.charData.illustName = this.packet.Get<string> (true);
                    this.charData.vocalName = this.packet.Get<string> (true);
                    // The first record with a given id wins. Later duplicates are still read in
                    // full, so the read position stays aligned with the next record.
                    if (!GData.mCharStrDic.ContainsKey (this.charData.charID)) {
                        GData.mCharStrDic.Add (this.charData.charID, this.charData);
                    }
                    // Each name is stored once, in the order first seen. For example, illustrators
                    // A, B, A give the list [A, B].
                    if (!GData.mIllustratorList.Contains (this.charData.illustName)) {
                        GData.mIllustratorList.Add (this.charData.illustName);
                    }
                    if (!GData.mVocalList.Contains (this.charData.vocalName)) {
                        GData.mVocalList.Add (this.charData.vocalName);
                    }
                }
                // On the normal path GoNext runs exactly once per loader, after the packet is
                // released.
                this.packet.Clear ();
                this.packet = null;
                MonoSingleton<UI_Downloading>.Inst.GoNext ();
                this.state = -1;
                return false;
            default:
                return false;
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public void Dispose ()
        {
            this.state = -1;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public void Reset ()
        {
            // Reset is unsupported. Call the matching Load method to get a new enumerator.
            throw new NotSupportedException ();
        }
    }

    /// <summary>
    /// Loads robbery records, each with an item and a list of material ids, into mRobberyDic.
    /// </summary>
    private sealed class LoadRobberyEnumerator : IEnumerator, IDisposable, IEnumerator<object>
    {
        internal PacketData packet;
        internal int robberyCount;
        internal int robberyIndex;
        internal TRobbery robbery;
        internal TCommItemData item;
        internal int materialIndex;
        internal int state;
        internal object current;

        [MethodImpl (MethodImplOptions.NoInlining)]
        public LoadRobberyEnumerator ()
        {
            Abv9LVGLme6DnuTi2C.QG1JNMDDCVMQeEY2Tq.jja ();
        }

        object IEnumerator<object>.Current {
            [MethodImpl (MethodImplOptions.NoInlining)]
            [DebuggerHidden]
            get {
                return this.current;
            }
        }

        object IEnumerator.Current {
            [MethodImpl (MethodImplOptions.NoInlining)]
            [DebuggerHidden]
            get {
                return this.current;
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public bool MoveNext ()
        {
            uint previousState = (uint)this.state;
            this.state = -1;
            switch (previousState) {
            case 0:
                this.packet = new PacketData ();
                this.current = this.packet.LoadTextAstData (X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH (103140));
                this.state = 1;
                return true;
            case 1:
                // The dictionary is cleared before the size check, so an empty asset (Size 0)
                // leaves it empty rather than stale.
                GData.mRobberyDic.Clear ();
                if (this.packet.Size > 0) {
                    // Layout: an int record count, then for each record a ushort id, a
                    // TCommItemData read through the overload that takes a starting value, and
                    // then the material ids.
                    this.robberyCount = this.packet.Get<int> (false);
                    for (this.robberyIndex = 0; this.robberyIndex < this.robberyCount; this.robberyIndex++) {
                        this.robbery = new TRobbery (true);
                        this.robbery.id = this.packet.Get<ushort> (false);
                        this.item = new TCommItemData (true);
                        this.item = this.packet.Get<TCommItemData> (this.item, false);
                        this.robbery.item = this.item;
                        // The number of material ushorts read per record is the length of the
                        // array that TRobbery(true) provides, not a count stored in the data.
                        // Changing that length changes how every later record lines up.
                        for (this.materialIndex = 0; this.materialIndex < this.robbery.material.Length; this.materialIndex++) {
                            this.robbery.material [this.materialIndex] = this.packet.Get<ushort> (false);
                        }
                        // The first robbery with a given id is kept, and later ones with that id
                        // are skipped.
                        if (!GData.mRobberyDic.ContainsKey (this.robbery.id)) {
                            GData.mRobberyDic.Add (this.robbery.id, this.robbery);
                        }
                    }
                }
                this.packet.Clear ();
                this.packet = null;
                MonoSingleton<UI_Downloading>.Inst.GoNext ();
                this.state = -1;
                return false;
            default:
                return false;
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public void Dispose ()
        {
            this.state = -1;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public void Reset ()
        {
            throw new NotSupportedException ();
        }
    }

    /// <summary>
    /// Loads per-facility level tables, keyed by facility kind, into mFacilityLevelDataDic. Records
    /// have no leading total count; reading continues until the packet is used up.
    /// </summary>
    private sealed class LoadFacilityLevelEnumerator : IEnumerator, IDisposable, IEnumerator<object>
    {
        internal PacketData packet;
        internal int lastIndex;
        internal TFacilityLevelData facilityData;
        internal uint levelCount;
        internal int levelIndex;
        internal int state;
        internal object current;

        [MethodImpl (MethodImplOptions.NoInlining)]
        public LoadFacilityLevelEnumerator ()
        {
            Abv9LVGLme6DnuTi2C.QG1JNMDDCVMQeEY2Tq.jja ();
        }

        object IEnumerator<object>.Current {
            [MethodImpl (MethodImplOptions.NoInlining)]
            [DebuggerHidden]
            get {
                return this.current;
            }
        }

        object IEnumerator.Current {
            [MethodImpl (MethodImplOptions.NoInlining)]
            [DebuggerHidden]
            get {
                return this.current;
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public bool MoveNext ()
        {
            uint previousState = (uint)this.state;
            this.state = -1;
            switch (previousState) {
            case 0:
                this.packet = new PacketData ();
                this.current = this.packet.LoadTextAstData (X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH (103156));
                this.state = 1;
                return true;
            case 1:
                GData.mFacilityLevelDataDic.Clear ();
                if (this.packet.Size > 0) {
                    // lastIndex stops the loop if a full pass leaves packet.Index where it began.
                    // For example, if Index is 40 before a pass and still 40 after it, the next
                    // check sees lastIndex == Index and exits instead of looping forever.
                    this.lastIndex = -1;
                    while (this.packet.Index < this.packet.Size && this.lastIndex != this.packet.Index) {
                        this.lastIndex = this.packet.Index;
                        // A leading uint in each record is read only to move past it; its value is
                        // not used.
                        this.packet.Get<uint> (false);
                        this.facilityData.facilityKind = this.packet.Get<byte> (false);
                        this.levelCount = this.packet.Get<uint> (false);
                        // The level array is sized from the uint count just read. Each level is
                        // read as byte level, uint unlockCondition, byte param1 and byte param2,
                        // in that order. A count of 0 gives an empty array, and the record is
                        // still added.
                        this.facilityData.levelData = new TFacilityLevel [this.levelCount];
                        for (this.levelIndex = 0; this.levelIndex < this.facilityData.levelData.Length; this.levelIndex++) {
                            this.facilityData.levelData [this.levelIndex].level = this.packet.Get<byte> (false);
                            this.facilityData.levelData [this.levelIndex].unlockCondition = this.packet.Get<uint> (false);
                            this.facilityData.levelData [this.levelIndex].param1 = this.packet.Get<byte> (false);
                            this.facilityData.levelData [this.levelIndex].param2 = this.packet.Get<byte> (false);
                        }
                        // Unlike the character and robbery loaders, no ContainsKey check is made
                        // before Add here.
                        GData.mFacilityLevelDataDic.Add (this.facilityData.facilityKind, this.facilityData);
                    }
                }
                this.packet.Clear ();
                this.packet = null;
                MonoSingleton<UI_Downloading>.Inst.GoNext ();
                this.state = -1;
                return false;
            default:
                return false;
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public void Dispose ()
        {
            this.state = -1;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public void Reset ()
        {
            throw new NotSupportedException ();
        }
    }

    /// <summary>
    /// Loads help groups, each holding an array of child pages, into mHelpDataDic. Reading
    /// continues until packet.Index reaches packet.Size or a read error is flagged.
    /// </summary>
    private sealed class LoadHelpStrEnumerator : IEnumerator, IDisposable, IEnumerator<object>
    {
        internal PacketData packet;
        internal int childCount;
        internal ushort groupCount;
        internal THelp help;
        internal int childIndex;
        internal THelpChildData child;
        internal int state;
        internal object current;

        [MethodImpl (MethodImplOptions.NoInlining)]
        public LoadHelpStrEnumerator ()
        {
            Abv9LVGLme6DnuTi2C.QG1JNMDDCVMQeEY2Tq.jja ();
        }

        object IEnumerator<object>.Current {
            [MethodImpl (MethodImplOptions.NoInlining)]
            [DebuggerHidden]
            get {
                return this.current;
            }
        }

        object IEnumerator.Current {
            [MethodImpl (MethodImplOptions.NoInlining)]
            [DebuggerHidden]
            get {
                return this.current;
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public bool MoveNext ()
        {
            uint previousState = (uint)this.state;
            this.state = -1;
            switch (previousState) {
            case 0:
                this.packet = new PacketData ();
                this.current = this.packet.LoadTextAstData (X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH (103176));
                this.state = 1;
                return true;
            case 1:
                GData.mHelpDataDic.Clear ();
                if (this.packet.Size > 0) {
                    this.childCount = 0;
                    this.groupCount = 0;
                    // Group layout: an int, a ushort group id, a group title string, an int child
                    // count, then for each child a ushort id and four strings (title, content, top
                    // picture, bottom picture).
                    while (this.packet.Index < this.packet.Size) {
                        this.help = new THelp (true);
                        // The value read here is replaced two reads later. Only the second int
                        // sets the size of childDataAy.
                        this.childCount = this.packet.Get<int> (false);
                        this.help.groupId = this.packet.Get<ushort> (false);
                        this.help.groupStr = this.packet.Get<string> (true);
                        this.childCount = this.packet.Get<int> (false);
                        this.help.childDataAy = new THelpChildData [this.childCount];
                        for (this.childIndex = 0; this.childIndex < this.childCount; this.childIndex++) {
                            this.child = new THelpChildData (true);
                            this.child.childId = this.packet.Get<ushort> (false);
                            this.child.titleStr = this.packet.Get<string> (true);
                            this.child.contentStr = this.packet.Get<string> (true);
                            this.child.topPicName = this.packet.Get<string> (true);
                            this.child.bottomPicName = this.packet.Get<string> (true);
                            this.help.childDataAy [this.childIndex] = this.child;
                        }
                        GData.mHelpDataDic.Add (this.help.groupId, this.help);
                        // groupCount only counts groups added in this pass; it is not read again
                        // within this method.
                        this.groupCount++;
                        // IsGetError is checked only after the group has been added. A group
                        // decoded from a failed read is therefore stored before the loop logs and
                        // stops.
                        if (this.packet.IsGetError) {
                            UnityEngine.Debug.LogError ((object)X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH (103194));
                            break;
                        }
                    }
                }
                this.packet.Clear ();
                this.packet = null;
                MonoSingleton<UI_Downloading>.Inst.GoNext ();
                this.state = -1;
                return false;
            default:
                return false;
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public void Dispose ()
        {
            this.state = -1;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public void Reset ()
        {
            throw new NotSupportedException ();
        }
    }

    /// <summary>
    /// Loads a table that maps ushort keyword ids to int values into mHelpKeywordControl.
    /// </summary>
    private sealed class LoadHelpKeywordEnumerator : IEnumerator, IDisposable, IEnumerator<object>
    {
        internal PacketData packet;
        internal int keywordCount;
        internal int keywordIndex;
        internal ushort keywordId;
        internal int keywordValue;
        internal int state;
        internal object current;

        [MethodImpl (MethodImplOptions.NoInlining)]
        public LoadHelpKeywordEnumerator ()
        {
            Abv9LVGLme6DnuTi2C.QG1JNMDDCVMQeEY2Tq.jja ();
        }

        object IEnumerator<object>.Current {
            [MethodImpl (MethodImplOptions.NoInlining)]
            [DebuggerHidden]
            get {
                return this.current;
            }
        }

        object IEnumerator.Current {
            [MethodImpl (MethodImplOptions.NoInlining)]
            [DebuggerHidden]
            get {
                return this.current;
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public bool MoveNext ()
        {
            uint previousState = (uint)this.state;
            this.state = -1;
            switch (previousState) {
            case 0:
                this.packet = new PacketData ();
                this.current = this.packet.LoadTextAstData (X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH (103240));
                this.state = 1;
                return true;
            case 1:
                GData.mHelpKeywordControl.Clear ();
                if (this.packet.Size > 0) {
                    // Layout: an int pair count, then for each pair a ushort id followed by an int
                    // value.
                    this.keywordCount = this.packet.Get<int> (false);
                    for (this.keywordIndex = 0; this.keywordIndex < this.keywordCount; this.keywordIndex++) {
                        this.keywordId = this.packet.Get<ushort> (false);
                        this.keywordValue = this.packet.Get<int> (false);
                        // The last value wins for a repeated id, which is the opposite of the
                        // character and robbery loaders. For example, pairs (7, 1) then (7, 3)
                        // leave id 7 mapped to 3.
                        if (GData.mHelpKeywordControl.ContainsKey (this.keywordId)) {
                            GData.mHelpKeywordControl.Remove (this.keywordId);
                        }
                        GData.mHelpKeywordControl.Add (this.keywordId, this.keywordValue);
                    }
                }
                // As in the other loaders, releasing the packet and calling GoNext happens whether
                // or not any pairs were read.
                this.packet.Clear ();
                this.packet = null;
                MonoSingleton<UI_Downloading>.Inst.GoNext ();
                this.state = -1;
                return false;
            default:
                return false;
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public void Dispose ()
        {
            this.state = -1;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        [DebuggerHidden]
        public void Reset ()
        {
            throw new NotSupportedException ();
        }
    }
}
