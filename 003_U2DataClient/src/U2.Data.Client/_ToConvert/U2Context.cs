/*
 * Keeps one context object per native thread handle; each object lazily opens a single connection
 * and hands out commands on it. Two static tables share the same objects: one keyed by native
 * thread handle owns them, and the other maps the calling managed thread to its native thread's
 * object. SetupInternalContext must run on a thread before GetCommand or
 * ClearManagedInternalContext, since those look up the current managed thread and fail on a
 * missing entry. Teardown goes from clearing the managed mapping, to clearing the native context,
 * to destroying and removing it. A static flag reports whether a collection is wanted on exit.
 */
using System;
using System.Collections;
using System.Threading;

namespace U2.Data.Client
{
    public sealed class U2Context
    {
        /// <summary>
        /// A missing key returns null from the Hashtable indexer, which the lookups below rely on.
        /// </summary>
        static private Hashtable  hashNativeContext  = new Hashtable();
        static private Hashtable  hashManagedContext = new Hashtable();

        /// <summary>
        /// Shared by every thread and read or written without a lock: ForceGCOnExit sets it, and
        /// each GetCommand resets it to false.
        /// </summary>
        static private bool _bGCOnExit = false;

        /// <summary>
        /// Reuses the object already stored for this native handle, so managed threads reporting
        /// the same handle share one connection. TrackReaders is overwritten on every call, and a
        /// repeat call on the same managed thread just replaces its mapping.
        /// </summary>
        static public void SetupInternalContext(IntPtr nativeThreadID, bool trackReaders)
        {
            U2Trace.ApiEntry(U2TF.U2TF_API_U2CONTEXT_SETUPINTERNALCONTEXT);

            U2ContextInternal u2ContextInternal = null;

            lock (hashNativeContext.SyncRoot)
            {
                u2ContextInternal = (U2ContextInternal)hashNativeContext[nativeThreadID];

                if (u2ContextInternal == null)
                {
                    u2ContextInternal = new U2ContextInternal();
                    hashNativeContext[nativeThreadID] = u2ContextInternal;
                }
            }

            lock (hashManagedContext.SyncRoot)
            {
                hashManagedContext[Thread.CurrentThread] = u2ContextInternal;
            }

            u2ContextInternal.TrackReaders = trackReaders;

            U2Trace.ApiRetcode(U2TF.U2TF_API_U2CONTEXT_SETUPINTERNALCONTEXT);
        }

        static public bool NeedGCOnExit()
        {
            U2Trace.ApiEntry(U2TF.U2TF_API_U2CONTEXT_NEEDGCONEXIT);
            U2Trace.ApiRetcode(U2TF.U2TF_API_U2CONTEXT_NEEDGCONEXIT, _bGCOnExit);

            return _bGCOnExit;
        }

        static public void ForceGCOnExit()
        {
            U2Trace.ApiEntry(U2TF.U2TF_API_U2CONTEXT_FORCEGCONEXIT);
            _bGCOnExit = true;
            U2Trace.ApiRetcode(U2TF.U2TF_API_U2CONTEXT_FORCEGCONEXIT);
        }

        /// <summary>
        /// If tracking is on, readers and the connection stay open after the managed mapping goes,
        /// so they outlive the call. ClearNativeInternalContext or DestroyInternalContext closes
        /// them later.
        /// </summary>
        static public void ClearManagedInternalContext()
        {
            U2Trace.ApiEntry(U2TF.U2TF_API_U2CONTEXT_CLEARMANAGEDINTERNALCONTEXT);

            lock (hashManagedContext.SyncRoot)
            {
                U2ContextInternal u2ContextInternal = (U2ContextInternal)hashManagedContext[Thread.CurrentThread];

                if (!u2ContextInternal.TrackReaders)
                {
                    u2ContextInternal.Clear();
                }

                hashManagedContext.Remove(Thread.CurrentThread);
                u2ContextInternal = null;

            }   //  lock

            U2Trace.ApiRetcode(U2TF.U2TF_API_U2CONTEXT_CLEARMANAGEDINTERNALCONTEXT);
        }

        /// <summary>
        /// Closes the readers and connection but leaves the entry in the table, so the next
        /// SetupInternalContext for this handle reuses the object. Does nothing when the handle is
        /// unknown.
        /// </summary>
        static public void ClearNativeInternalContext(IntPtr nativeThreadID)
        {
            U2Trace.ApiEntry(U2TF.U2TF_API_U2CONTEXT_CLEARNATIVEINTERNALCONTEXT);

            lock (hashNativeContext.SyncRoot)
            {
                U2ContextInternal u2ContextInternal = (U2ContextInternal)hashNativeContext[nativeThreadID];

                if (u2ContextInternal != null)
                {
                    u2ContextInternal.Clear();
                    u2ContextInternal.TrackReaders = false;
                }

            }   //  lock

            U2Trace.ApiRetcode(U2TF.U2TF_API_U2CONTEXT_CLEARNATIVEINTERNALCONTEXT);
        }

        /// <summary>
        /// Close also drops the connection reference, so a later SetupInternalContext on this
        /// handle starts from a new object with a new connection.
        /// </summary>
        static public void DestroyInternalContext(IntPtr nativeThreadID)
        {
            U2Trace.ApiEntry(U2TF.U2TF_API_U2CONTEXT_DESTROYINTERNALCONTEXT);

            lock (hashNativeContext.SyncRoot)
            {
                U2ContextInternal u2ContextInternal = (U2ContextInternal)hashNativeContext[nativeThreadID];

                if (u2ContextInternal != null)
                {
                    u2ContextInternal.Close();
                    u2ContextInternal.TrackReaders = false;
                    hashNativeContext.Remove(nativeThreadID);
                    u2ContextInternal = null;
                }

            }   //  lock

            U2Trace.ApiRetcode(U2TF.U2TF_API_U2CONTEXT_DESTROYINTERNALCONTEXT);
        }

        /// <summary>
        /// Takes no lock, and throws NullReferenceException if SetupInternalContext has not run on
        /// this managed thread.
        /// </summary>
        static public U2Command GetCommand()
        {
            U2Trace.ApiEntry(U2TF.U2TF_API_U2CONTEXT_GETCOMMAND);

            U2Command u2Cmd = ((U2ContextInternal)hashManagedContext[Thread.CurrentThread]).GetCommand();

            U2Trace.ApiRetcode(U2TF.U2TF_API_U2CONTEXT_GETCOMMAND);

            return u2Cmd;
        }

        internal sealed class U2ContextInternal
        {
            U2Connection conn;
            U2PoolManager poolhdl;
            ArrayList drList;
            private bool trackReaders;
            bool connIsOpen;

            internal U2ContextInternal()
            {
                U2Trace.FncEntry(U2TF.U2TF_FNC_U2CONTEXTINTERNAL_INIT);

                // These are static members of U2PoolManager, so this turns pooling and its timer
                // off process-wide, not just for this context.
                U2PoolManager._bTimerNotNeeded = true;
                U2PoolManager._bPooling = false;
                U2PoolManager._bPoolingDisable = true;

                poolhdl = new U2PoolManager();

                U2Trace.FncRetcode(U2TF.U2TF_FNC_U2CONTEXTINTERNAL_INIT);
            }

            public bool TrackReaders
            {
                get { return trackReaders; }
                set { trackReaders = value; }
            }

            public U2Command GetCommand()
            {
                U2Trace.FncEntry(U2TF.U2TF_FNC_U2CONTEXTINTERNAL_GETCOMMAND);

                // The connection object is built and its wrapper initialised once. After Clear,
                // connIsOpen is false, so the next call reopens the same object without
                // initialising it again.
                if (connIsOpen == false)
                {
                    if (conn == null)
                    {
                        conn = new U2Connection();

                        // A failure stored during pool manager initialisation is rethrown here,
                        // before the wrapper is initialised.
                        if (U2PoolManager._mInitException != null)
                        {
                            throw U2PoolManager._mInitException;
                        }

                        this.conn._dbcWrapper.InitDBCWrapper(false);
                    }
                    conn.OpenNull(this);
                    connIsOpen = true;
                }

                U2Command u2Cmd = this.conn.CreateCommand();

                // Any command handed out clears a pending ForceGCOnExit request.
                U2Context._bGCOnExit = false;

                U2Trace.FncRetcode(U2TF.U2TF_FNC_U2CONTEXTINTERNAL_GETCOMMAND);

                return u2Cmd;
            }

            public void Close()
            {
                U2Trace.FncEntry(U2TF.U2TF_FNC_U2CONTEXTINTERNAL_CLOSE);

                this.Clear();

                if (conn != null)
                {
                    conn = null;
                }

                U2Trace.FncRetcode(U2TF.U2TF_FNC_U2CONTEXTINTERNAL_CLOSE);
            }

            public void Clear()
            {
                U2Trace.FncEntry(U2TF.U2TF_FNC_U2CONTEXTINTERNAL_CLEAR);

                if (this.drList != null)
                {
                    IEnumerator enumerator = this.drList.GetEnumerator();

                    // Closes every tracked reader before the connection, then drops the list so
                    // AddResult starts a fresh one.
                    enumerator.Reset();

                    while (enumerator.MoveNext())
                    {
                        ((U2DataReader)enumerator.Current).CloseSP();
                    }
                    this.drList.Clear();
                    this.drList = null;
                }

                // The flag guards conn.Close so it runs at most once per open.
                if (connIsOpen == true)
                {
                    connIsOpen = false;
                    conn.Close();
                }

                U2Trace.FncRetcode(U2TF.U2TF_FNC_U2CONTEXTINTERNAL_CLEAR);
            }

            /// <summary>
            /// Readers are recorded only while tracking is on; untracked readers are not closed by
            /// Clear.
            /// </summary>
            public void AddResult(U2DataReader dr)
            {
                U2Trace.FncEntry(U2TF.U2TF_FNC_U2CONTEXTINTERNAL_ADDRESULT);

                if (trackReaders == true)
                {
                    if (this.drList == null)
                    {
                        this.drList = new ArrayList();
                    }
                    drList.Add(dr);
                }

                U2Trace.FncRetcode(U2TF.U2TF_FNC_U2CONTEXTINTERNAL_ADDRESULT);
            }

            public void DelResult(U2DataReader dr)
            {
                U2Trace.FncEntry(U2TF.U2TF_FNC_U2CONTEXTINTERNAL_DELRESULT);
                if (this.drList != null)
                {
                    // ArrayList.Remove removes the first match and does nothing if the reader is
                    // absent.
                    this.drList.Remove(dr);
                }
                U2Trace.FncRetcode(U2TF.U2TF_FNC_U2CONTEXTINTERNAL_DELRESULT);
            }

        }
    }
}
