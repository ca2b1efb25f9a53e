using System;
using U2.Data.Client;
using U2.Data.Client.Unirpc;

namespace U2.Data.Client.UO {

    /// <summary>
    /// UniObjectsTokens contains a set of public and private constants for the UniObjects API
    /// </summary>
    /// <remarks>
    /// This is a utility class.
    /// ie.UniSession.SetLockMode(UniObjectsTokens.WRITE_RELEASE);
    /// </remarks>

    public sealed class UniObjectsTokens {

        /// <summary>
        /// Maximum number of files that can be open simultaneously.
        /// This value corresponds to the maximum number of files that you can open on the server.
        /// </summary>
        public const int MAX_OPEN_FILES = 32;

        /// <summary>
        /// Indicates the number of @ variables supported by UniObjects for .NET
        /// </summary>
        public const int NUM_AT_VARIABLES = 11;

        /// <summary>
        /// A file or record specified by the LOCKED or READLOCK clause has been lock protected by another user,
        /// and control is returned immidiately to the program.
        /// </summary>
        public const int RETURN_ON_LOCKED = 2;

        /// <summary>
        /// No locking is to be performed. This is currently not supported.
        /// </summary>
        public const int NO_LOCKS = 0;

        /// <summary>
        /// Exclusive locks are released when:
        /// 1. A record is rewritten with a WRITE command.
        /// 2. A WRITEV command is executed.
        /// 3. Explicit release with RELEASE command.
        /// UniObjects for .NET currently support this only.
        /// </summary>
        public const int WRITE_RELEASE = 1;

        /// <summary>
        /// No locking is currently performed and functions in the same way as NO_LOCKS.
        /// </summary>
        public const int LOCK_NO_LOCK = 0;

        /// <summary>
        /// If an attemp is made to read lock an already locked record, 
        /// an error is returned indicating record cannot be read.
        /// </summary>
        public const int LOCK_MY_READL = 1;

        /// <summary>
        /// The read lock is to be a shared lock. Thus any number of users 
        /// can read lock a particular record.
        /// </summary>
        public const int LOCK_MY_READU = 2;

        /// <summary>
        /// Current process or session is holding a lock on the file.
        /// </summary>
        public const int LOCK_MY_FILELOCK = 3;

        /// <summary>
        /// If an attempt is made to read lock an already locked record, 
        /// the command suspends execution until the lock is released.
        /// </summary>
        public const int LOCK_OTHER_READL = -1;

        /// <summary>
        /// The LOCK_OTHER_READU functions in the same way as LOCK_OTHER_READL, 
        /// although there are very few cases of this mode.
        /// </summary>
        public const int LOCK_OTHER_READU = -2;

        /// <summary>
        /// Other process or session is holding a lock on the file.
        /// </summary>
        public const int LOCK_OTHER_FILELOCK = -3;

        #region AtVariable Constants

        /// <summary>
        /// Gets the session or process Login name.
        /// </summary>
        public const int AT_LOGNAME = 1;

        /// <summary>
        /// Gets the pathname for current account. 
        /// This property should be used immediately after OpenFile method is called.
        /// </summary>
        public const int AT_PATH = 2;

        /// <summary>
        /// Reads the user number used to identify the current process (while Attached)
        /// </summary>
        public const int AT_USER_NO = 3;

        /// <summary>
        /// Gets the current account name.
        /// i.e. the name of the account where the current process is running.
        /// </summary>
        public const int AT_WHO = 4;

        /// <summary>
        /// To check if in Transaction mode.
        /// </summary>
        public const int AT_TRANSACTION = 5;

        /// <summary>
        /// Currently not implemented.
        /// </summary>
        public const int AT_DATA_PENDING = 6;

        /// <summary>
        /// Currently not supported.
        /// </summary>
        public const int AT_USER_RETURN_CODE = 7;

        /// <summary>
        /// Indicates the status of the last executed UniObjects command.
        /// </summary>
        public const int AT_SYSTEM_RETURN_CODE = 8;

        /// <summary>
        /// Sets the attribute to empty string
        /// </summary>
        public const int AT_NULL_STR = 9;

        /// <summary>
        /// Gets the physical pathname of the DICT portion of the current account.
        /// </summary>
        public const int AT_SCHEMA = 10;

        #endregion AtVariable

        /// <summary>
        /// Indicates the status of a select list.
        /// </summary>
        public const int UVT_SELECTLISTEMPTY_STATE = 1;

        /// <summary>
        /// Setting 6 locale keys.
        /// </summary>
        /// <remarks>
        /// <ul>
        ///     <li>LC_TIME = 1 Controlling the date, the time of day and time zones</li>
        ///     <li>LC_NUMERIC = 2 Controlling the character set used to represent decimal numbers</li>
        ///     <li>LC_MONETARY = 3 Controlling the currency sign used in money values</li>
        ///     <li>LC_CTYPE = 4 Controlling the case and numeric equivalence of the character set</li>
        ///     <li>LC_COLLATE = 5 Controlling the collating sequence over which comparisons take place</li>
        /// </ul>
        /// </remarks>
        public const int NUMICMARKS = 6 ;
        public const int IK_MARK_MIN = 0;
        public const int IK_MARK_MAX = 6;
        /// <summary>
        /// Number of locale keys, 1 to 5. UniNLSLocale loops from UVT_NLS_TIME up to and including
        /// this value, and splits a name by key only when it has exactly this many fields. Both NLS
        /// classes size their arrays NUM_OF_ELEMENTS + 1. UniNLSMap.SetName writes indexes 0 to 5
        /// of its array, so this value must stay at least 5.
        /// </summary>
        public const int NUM_OF_ELEMENTS = 5;
        /// <summary>
        /// Same 1 to 5 range as UVT_NLS_TIME to UVT_NLS_COLLATE.
        /// </summary>
        public const int LC_MIN = 1;
        public const int LC_MAX = 5;

        /// <summary>
        /// Refer {@link #NUMICMARKS NUMICMARKS} for more information on the key values.
        /// </summary>

        public const int UVT_NLS_TIME = 1;
        /// <summary>
        /// Keys must stay contiguous from UVT_NLS_TIME = 1 up to NUM_OF_ELEMENTS, because
        /// UniNLSLocale walks them with a counting loop and uses them as array indexes.
        /// </summary>
        public const int UVT_NLS_NUMERIC = 2;
        public const int UVT_NLS_MONETARY = 3;
        public const int UVT_NLS_CTYPE = 4;
        public const int UVT_NLS_COLLATE = 5;

        // Session Constants
        public const int UVS_COMPLETE = 0;
        public const int UVS_REPLY = 1;
        public const int UVS_MORE = 2;

        public const int RESULT_BUFFER_SIZE = 8192;

        // File Lock Constants

        /// <summary>
        /// An exclusive lock prevents other readlocks for the same file or record 
        /// from being placed, whereas shared lock allows the file or record being 
        /// locked to be lock protected by another process or session.
        /// </summary>
        public const int UVT_EXCLUSIVE_READ = 1;
        /// <summary>
        /// Pairs with UVT_EXCLUSIVE_READ = 1.
        /// </summary>
        public const int UVT_SHARED_READ = 2;

        /// <summary>
        /// No locks or WRITE_RELEASE. Currently, setting only WRITE_RELEASE is supported.
        /// </summary>
        public const int UVT_NO_LOCKS = 0;
        /// <summary>
        /// Same value as WRITE_RELEASE. The release modes 1, 2, 4 and 8 are each a single distinct
        /// bit, and 0 means none.
        /// </summary>
        public const int UVT_WRITE_RELEASE = 1;

        /// <summary>
        /// Not supported. Releases all the locks
        /// </summary>
        public const int UVT_READ_RELEASE = 2;

        /// <summary>
        /// Not supported. Implements setting the lock in Transaction mode.
        /// </summary>
        public const int UVT_EXPLICIT_RELEASE = 4;

        /// <summary>
        /// Not supported.
        /// </summary>
        public const int UVT_CHANGE_RELEASE = 8;

        /// <summary>
        /// If an attempt is made to read lock an already locked record, 
        /// the command suspends execution until the lock is released.
        /// </summary>
        public const int UVT_WAIT_LOCKED = 1;

        /// <summary>
        /// If an attepmt is made to read lock an already locked record,
        /// the function returns immidiately to the program.
        /// Error Code for this condition is 8112L.
        /// Refer {@link U2Abstract.UniErrorCodes#READ_BLOCKED}
        /// </summary>
        public const int UVT_RETURN_LOCKED = 2;

        /// <summary>
        /// Releases all the locks. Not supported by UniObjects .NET.
        /// </summary>
        public const int UVT_NORELEASEALL = 0;

        /// <summary>
        /// Internally used by UniObjects.NET API. Gets the Data portion of the file or account.
        /// </summary>
        public const int UVT_DATA = 0;

        /// <summary>
        /// Internally used by UniObjects.NET API. Gets the Dictionary portion of the file or account.
        /// </summary>
        public const int UVT_DICT = 1;

        /// <summary>
        /// Internally used by UniObjects.NET API. 
        /// This signifies the number of arguments expected as a result of UORRun WRITE command on UVORNF file.
        /// Refer {@link #UVORNFSUB}
        /// </summary>
        public const int UVORNFSUBARGCNT = 7;

        /// <summary>
        /// Refer {@link #Read} and {@link #ReadNamedField} methods for more information.
        /// </summary>
        public const int IK_READ = 0;
        /// <summary>
        /// IK_WAIT = 1, IK_READU = 2 and IK_READL = 4 occupy separate bits. IK_READ is 0, so OR-ing
        /// it into a value changes nothing.
        /// </summary>
        public const int IK_READL = 4;
        public const int IK_READU = 2;

        /// <summary>
        /// Refer {@link #DeleteRecord} method for more information.
        /// </summary>
        public const int IK_DELETE = 0;
        /// <summary>
        /// 0 | 3 = 3, the same bits as IK_READU | IK_WAIT (2 | 1).
        /// </summary>
        public const int IK_DELETEU = IK_DELETE | 3;

        /// <summary>
        /// Refer {@link #Read} and {@link #ReadNamedField} methods for more information.
        /// </summary>
        public const int IK_WAIT = 1;

        /// <summary>
        /// Refer {@link #WriteRecord}, {@link #WriteField}, {@link #WriteNamedField},
        /// {@link #WriteBlockAtt} and {@link #WriteValue} methods for more information.
        /// </summary>
        public const int IK_WRITE = 0;
        public const int IK_WRITEW = IK_WRITE | IK_WAIT; /* 0|1 wait for lock release if locked */
        /// <summary>
        /// 0 | 2 | 1 = 3, the same number as IK_DELETEU.
        /// </summary>
        public const int IK_WRITEU = IK_WRITE | IK_READU | IK_WAIT; /* write with lock update */

        /// <summary>
        /// Refer method {@link UODotNet.UniFile#GetFileHandle(int)} for more information.
        /// </summary>
        public const int IK_DATA = 0;
        /// <summary>
        /// IK_DATA = 0 and IK_DICT = 1 carry the same values as UVT_DATA and UVT_DICT.
        /// </summary>
        public const int IK_DICT = 1;

        // UORExecute Return Argument
        public const int RESULT_ARG_NO = 0;
        /// <summary>
        /// Argument positions 0 to 6, seven in all, which matches UVORNFSUBARGCNT = 7.
        /// </summary>
        public const int FILENAME_ARG_NO = 1;
        public const int LOCKTYPE_ARG_NO = 2;
        public const int RECORDID_ARG_NO = 3;
        public const int FIELDNAME_ARG_NO = 4;
        public const int STATUSCODE_ARG_NO = 5;
        public const int ERRORCODE_ARG_NO = 6;

        public const string UVORNFSUB = "-UVORNF";
        public const string UVT_DICT_DICT_FILE = "DICT.DICT" ;

        /// <summary>
        /// Internally used as subscript value for retrieving TYPE, L or I-Type of a DICT item.
        /// </summary>
        /// <remarks>Refer {@link UODotNet.UniFile.DictionaryItem#Type}</remarks>
        public const int UVT_TYPE_INDEX = 1;
        
        /// <summary>
        /// Internally used as subscript value for retrieving LOC or Logical Index of a DICT item.
        /// </summary>
        /// <remarks>Refer {@link UODotNet.UniFile.DictionaryItem#Loc}</remarks>
        public const int UVT_LOC_INDEX = 2;
        
        /// <summary>
        /// Internally used as subscript value for retrieving Conversion of a DICT item.
        /// </summary>
        /// <remarks>Refer {@link UODotNet.UniFile.DictionaryItem#Conv}</remarks>
        public const int UVT_CONV_INDEX = 3;
        
        /// <summary>
        /// Internally used as subscript value for retrieving name of a DICT item.
        /// </summary>
        /// <remarks>Refer {@link UODotNet.UniFile.DictionaryItem#Name}</remarks>
        public const int UVT_NAME_INDEX = 4;
        
        /// <summary>
        /// Internally used as subscript value for retrieving Format SPEC of a DICT item.
        /// </summary>
        /// <remarks>Refer {@link UODotNet.UniFile.DictionaryItem#Format}</remarks>
        public const int UVT_FORMAT_INDEX = 5;
        
        /// <summary>
        /// Internally used as subscript value for retrieving format string of a DICT item.
        /// </summary>
        /// <remarks>Refer {@link UODotNet.UniFile.DictionaryItem#SingleOrMultiValued}</remarks>
        public const int UVT_SM_INDEX = 6;
        
        /// <summary>
        /// Internally used as subscript value for retrieving correlatives of a DICT item.
        /// </summary>
        /// <remarks>Refer {@link UODotNet.UniFile.DictionaryItem#Assoc}</remarks>
        public const int UVT_ASSOC_INDEX = 7;

        /// <summary>
        /// Internally used as subscript value for retrieving SQL type of a DICT item.
        /// </summary>
        /// <remarks>Refer {@link UODotNet.UniFile.DictionaryItem#SQLType}</remarks>
        public const int UVT_SQLTYPE_INDEX = 8;

        /// <summary>
        /// Used internally in method call to UVWriteBlockAtt to continue from the start of record.
        /// </summary>
        public const int UVT_START = 0;

        /// <summary>
        /// Current record or field is positioned for the operation next. 
        /// </summary>
        public const int UVT_CURR = 1;

        /// <summary>
        /// Used internally in method call to UVWriteBlockAtt to continue from the end of record.
        /// </summary>
        public const int UVT_END = 2;

        /// <summary>
        /// An error code indicating an already locked record has released the lock.
        /// </summary>
        /// <remarks>Refer {@link InProgressEvent} event</remarks>
        public const int UVS_UNBLOCK = 39212;

        /// <summary>
        /// Response String to the server to indicate the client has received the InProgress event.
        /// </summary>
        /// <remarks>Refer {@link InProgressEvent} event</remarks>
        public const string UVS_CONTINUE = "Continue";

        /// <summary>
        /// Internally used for UORRun command.
        /// </summary>
        public const string UVS_UO_CMD_SEP = ",,@";

        // Error codes: the server's return codes and the client's own, read by UniErrorMessage.
        public const int E_NO_ERROR = 0;
        /// <summary>
        /// The NLS classes pass the server's return code straight to
        /// UniErrorMessage.GetErrorMessage and treat only 0 (E_NO_ERROR) as success. These values
        /// must keep matching what the server sends.
        /// </summary>
        public const int E_ENOENT = 14002;
        public const int E_IOERROR = 14005;
        public const int E_EACCES = 14013;
        /// <summary>
        /// Thrown by UniNLSLocale.SetLocaleName when the key is outside 1 to 5. For the string
        /// overload, -1 is also accepted.
        /// </summary>
        public const int E_EINVAL = 14022;
        public const int E_EMFILE = 14024;
        public const int E_ENOSPC = 14028;
        public const int E_ENETUNREACH = 14101;
        public const int E_UV_UNSUPPORTED = 22003;
        public const int E_NO_MORE_ROWS = 22004;
        public const int E_SR_FAILED = 91;
        public const int UCI_E_POOLING_NOT_SUPPORTED = 92;
        public const int E_NOT_FOUND = 30001;
        public const int E_LOCKED = 30002;
        public const int E_SELECT_FAILED = 30097;
        public const int E_INVALID_TASK_LOCK = 30098;
        public const int E_SEEK_FAILED = 30099;
        public const int E_IN_TRANSACTION = 30100;
        public const int E_INVALID_VARIABLE_NAME = 30101;
        public const int E_SR_NOT_FOUND = 30102;
        public const int E_WRONG_NUMBER_ARGUMENTS = 30103;
        public const int E_TYPE_FUNCTION_FAILED = 30104;
        public const int E_TYPE_FUNCTION_NOT_FOUND = 30105;
        public const int E_TYPE_FUNCTION_NOT_COMPILED = 30106;
        public const int E_NOT_I_TYPE = 30107;
        public const int E_CANNOT_WRITE_EOF = 30108;
        public const int E_NO_ACTIVE_EXECUTE = 30109;
        public const int E_PARTFILES = 30110;
        public const int E_CANT_CANCEL_EXECUTE = 30111;
        public const int E_INVALID_FILENAME = 30112;
        public const int E_INVALID_HOST_KEYWORD = 30113;
        /// <summary>
        /// Raised by the CheckEntryConditions of UniNLSLocale and UniNLSMap while the session's
        /// command status is EXECUTED or SUBROUTINE_EXECUTED.
        /// </summary>
        public const int E_EXECUTE_IS_ACTIVE = 30114;
        public const int E_COULD_NOT_OPEN_SEQ_FILE = 30115;
        public const int E_PIPE_HANDLE = 30116;
        public const int E_UVE_VOC_NO_VOC_RECORD = 30117;
        public const int E_UVE_VOC_NO_PATHNAME = 30118;
        public const int E_ERLN = 30119;
        public const int E_EFNO = 30120;
        public const int E_EBTS = 30121;
        public const int E_UVR_SERVER_NOT_RESPONDING = 39101;
        public const int E_UVR_BAD_RETRY = 39102;
        public const int E_UVR_LICENSE_EXPIRED = 39103;
        public const int E_UVR_BAD_ACCOUNT_PATH = 39104;
        public const int E_UVR_CANNOT_FIND_UV_ACCOUNT = 39105;
        public const int E_UVR_BAD_UVPATH_IN_UV_ACCOUNT = 39106;
        public const int E_UVR_CANNOT_OPEN_UV_ACCOUNT = 39107;
        public const int E_UVR_CANNOT_ATTACH_TO_ACCOUNT = 39108;
        public const int E_UVR_USER_LIMIT_REACHED = 39109;
        public const int E_UVR_NLS_NOT_AVAILABLE = 39110;
        public const int E_UVR_NLS_MAP_NOT_FOUND = 39111;
        public const int E_UVR_NLS_LOCALE_NOT_AVAILABLE = 39112;
        public const int E_UVR_NLS_LOCALE_NOT_FOUND = 39113;
        public const int E_UVR_NLS_LOCALE_CATEGORY_NOT_FOUND = 39114;
        public const int E_UVR_SERVER_DENIED_LICENSE = 39115;
        public const int E_UVR_VERSION = 39116;
        public const int E_UVR_VERSION_DAEMON = 39117;
        public const int E_UVR_ALLOCATION_OVERFLOW = 39118;
        public const int E_UVR_NO_SESSION = 39120;
        public const int E_UVR_BAD_ACCOUNT_NAME = 39125;
        public const int E_UVT_SEQFILE_POINTER = 39201;
        public const int E_UVT_SESSION_ALREADY_OPEN = 39202;
        public const int E_UVT_INVALID_PARAMETER = 39203;
        public const int E_UVT_NO_MORE_BLOCKS = 39204;
        public const int E_UVT_REPLY_TIMING_ERROR = 39205;
        public const int E_UVT_VOC_TYPE_FIELD_MISSING = 39206;
        public const int E_UVT_VOC_INVALID_ENTRY = 39207;
        public const int E_UVT_VOC_CANNOT_CONVERT_ENTRY = 39208;
        public const int UCI_E_CACHE_INVALID_FILE_NAME_OBJECT_UPDATE = 45000;
        public const int UCI_E_UVSESSIONHANDLE_OPEN_MAX = 45001;
        public const int UCI_E_CACHE_INVALID_RECORD_ID = 45002;
        public const int UCI_E_NOT_ALLOWED_TO_INSTANTIATE_COMPONENT = 45003;
        public const int UCI_E_POOLING_OFF = 45004;
        public const int UCI_E_POOLING_ON = 45005;
        public const int UCI_E_POOLING_SESSION_ACTIVE = 45006;
        public const int UCI_E_CANNOT_TURNOFF_POOLING = 45007;
        public const int UCI_E_POOLING_ALREADY_OPEN = 45008;
        public const int UCI_E_POOLING_ADD_NOT_SUPPORTED = 45009;
        public const int UCI_E_TOO_MANY_MINCONNECTIONS = 45010;
        public const int UCI_E_NOT_CORRECT_REPLY_CMD_FOR_UVS_UNBLOCK = 45011;
        public const int E_UVS_BAD_LOGIN_DETAILS = 80011;
        public const int E_UVS_PASSWORD_EXPIRED = 80012;
        public const int E_UVS_USER_EXPIRED = 80013;
        public const int E_UVS_LOGIN_FAILED = 80014;
        public const int E_UVS_USER_DETAILS_ERROR = 80015;
        public const int E_UNSUPPORTED_ENCRYPTION = 81025;
        public const int E_PROXY_REQUIRED = 81030;
        public const int E_BAD_SSL_MODE = 81031;
        public const int FPORT_OUT_OF_SERVICES = 81032;
        public const int SERVICE_NOT_FOUND = 81033;
        public const int TIME_OUT = 81034;
        public const int UNIRPC_NOT_FOUND = 81035;

        /// <summary>
        /// The private constructor means the class only holds constants and cannot be instantiated
        /// from outside.
        /// </summary>
        private UniObjectsTokens() {
        }
    }
}
