/*
 * Sends driver trace events to two places: UniTrace, which gets formatted entry, exit and data
 * lines from some methods and applies its own verbose condition, and the process console, which
 * gets a line only while console tracing is on. Each line written here starts with the shared
 * indentation builder space. Entry methods grow it by one "| " unit and exit methods shrink it by
 * one, so nested calls print as a tree as long as each entry is paired with an exit. Function
 * names come from TraceID.TraceStr, indexed directly by an int ID, or for the PD family by the low
 * 16 bits of a uint ID. ConsoleTraceSetting and SetU2TraceOn/SetU2TraceOff switch the two flags
 * and keep bAnyTrace equal to their OR. Turning console trace on can redirect Console output to a
 * file, which CloseTraceConsole later releases.
 */
namespace U2.Data.Client;

using System;
using System.Data;
using System.IO;
using System.Security;
using System.Runtime.InteropServices;
using System.Diagnostics;
using U2.Data.Client.Common;

/// <summary>
/// Holds only static members, so all callers in the process share one set of flags, one indentation
/// prefix and one console redirection.
/// </summary>
[SuppressUnmanagedCodeSecurity]
/// @cond INA
public class U2Trace
{
    /// <summary>
    /// Set by SetU2TraceOn and cleared by SetU2TraceOff. It feeds bAnyTrace, and the PD methods
    /// test it only after their console output.
    /// </summary>
    private static bool bU2Trace;
    /// <summary>
    /// Gates console output for every method here except the _nc variants, which write regardless.
    /// It changes only through ConsoleTraceSetting.
    /// </summary>
    private static bool bConsoleTrace;
    /// <summary>
    /// Kept equal to bU2Trace || bConsoleTrace by the setter and by SetU2TraceOn/SetU2TraceOff. The
    /// Api and Fnc methods return early when it is false, before any console check.
    /// </summary>
    private static bool bAnyTrace;
    /// <summary>
    /// One indentation unit, two characters long. The exit paths remove exactly two characters, so
    /// changing this string's length would misalign or corrupt the prefix.
    /// </summary>
    private const string szIndent          = "| ";
    /// <summary>
    /// Starts out holding one unit, so top-level lines are already indented by "| ". It is
    /// concatenated in front of every line and mutated by the entry and exit methods.
    /// </summary>
    internal static U2StringBuilderTS space = new U2StringBuilderTS(szIndent);

    /// <summary>
    /// Matches the length of szIndent; the exit paths use the literal 2 rather than this constant.
    /// </summary>
    private const int iIndentSize = 2;

    /// <summary>
    /// Open only while console output is redirected to the file named by U2_CONSOLE; swConsole
    /// closes it.
    /// </summary>
    private static FileStream fsConsole;
    /// <summary>
    /// Console writer in effect before redirection; CloseTraceConsole puts it back.
    /// </summary>
    private static TextWriter twConsoleOrig;
    /// <summary>
    /// Set when redirection starts and nulled by CloseTraceConsole, which checks it to decide
    /// whether there is anything to undo.
    /// </summary>
    private static StreamWriter swConsole;

    /// <summary>
    /// Records entry to the function whose ID is in the low 16 bits of fnc. The console line is
    /// written before space grows, so the entry line sits at the caller's depth and lines inside
    /// the function print one unit deeper. When console trace is on, the UniTrace line is built
    /// after that growth.
    /// </summary>
    internal static void PDEntry(uint fnc)
    {
        if (bConsoleTrace)
        {
            // Reassigning fnc to the masked ID does not disturb the UniTrace line below, because
            // masking an already masked value returns it unchanged.
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc entry ");
            space.Append(szIndent);

        }
        String stmp = space +
            TraceID.TraceStr[GetFncIDFromECFID(fnc)] + " fnc entry ";
        // Sent to UniTrace whatever the local flags are; UniTrace's verbose condition decides
        // whether it is recorded.
        UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bU2Trace)
        {
            return;
        }

    }       

    /// <summary>
    /// Console-only counterpart of PDEntry that also prints one value, with null shown as the text
    /// null. Example: oData1 = 42 with space "| " prints "| &lt;name&gt; fnc entry1 - 42" and then
    /// deepens the indent to "| | ".
    /// </summary>
    internal static void PDEntry1(uint fnc,
                                  uint t1, int s1, object oData1)
    {
        if (bConsoleTrace)
        {
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc entry1 - " + (oData1 == null ? "null" : oData1.ToString()));
            space.Append(szIndent);

        }
        if (!bU2Trace)
        {
            return;
        }

    }       

    /// <summary>
    /// Like PDEntry1 with two values joined by ", ". Like every PDEntry variant it adds one indent
    /// unit, so it must be balanced by one PDExit call.
    /// </summary>
    internal static void PDEntry2(uint fnc,
                                  uint t1, int s1, object oData1,
                                  uint t2, int s2, object oData2)
    {
        if (bConsoleTrace)
        {
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc entry2 - " + (oData1 == null ? "null" : oData1.ToString()) + ", " + (oData2 == null ? "null" : oData2.ToString()));
            space.Append(szIndent);

        }
        if (!bU2Trace)
        {
            return;
        }

    }       

    /// <summary>
    /// Three values, same format and indent growth as PDEntry2.
    /// </summary>
    internal static void PDEntry3(uint fnc,
                                  uint t1, int s1, object oData1,
                                  uint t2, int s2, object oData2,
                                  uint t3, int s3, object oData3)
    {
        if (bConsoleTrace)
        {
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc entry3 - " + (oData1 == null ? "null" : oData1.ToString()) + ", " + (oData2 == null ? "null" : oData2.ToString()) + ", " + (oData3 == null ? "null" : oData3.ToString()));
            space.Append(szIndent);

        }
        if (!bU2Trace)
        {
            return;
        }

    }       

    /// <summary>
    /// Four values, same format and indent growth as PDEntry2.
    /// </summary>
    internal static void PDEntry4(uint fnc,
                                  uint t1, int s1, object oData1,
                                  uint t2, int s2, object oData2,
                                  uint t3, int s3, object oData3,
                                  uint t4, int s4, object oData4)
    {
        if (bConsoleTrace)
        {
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc entry4 - " + (oData1 == null ? "null" : oData1.ToString()) + ", " + (oData2 == null ? "null" : oData2.ToString()) + ", " + (oData3 == null ? "null" : oData3.ToString()) + ", " + (oData4 == null ? "null" : oData4.ToString()));
            space.Append(szIndent);

        }
        if (!bU2Trace)
        {
            return;
        }

    }       

    /// <summary>
    /// From five values on, the label is followed by a space instead of " - ", e.g. "fnc entry5 a,
    /// b, c, d, e".
    /// </summary>
    internal static void PDEntry5(uint fnc,
                                  uint t1, int s1, object oData1,
                                  uint t2, int s2, object oData2,
                                  uint t3, int s3, object oData3,
                                  uint t4, int s4, object oData4,
                                  uint t5, int s5, object oData5)
    {
        if (bConsoleTrace)
        {
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc entry5 " + (oData1 == null ? "null" : oData1.ToString()) + ", " + (oData2 == null ? "null" : oData2.ToString()) + ", " + (oData3 == null ? "null" : oData3.ToString()) + ", " + (oData4 == null ? "null" : oData4.ToString()) + ", " + (oData5 == null ? "null" : oData5.ToString()));
            space.Append(szIndent);

        }
        if (!bU2Trace)
        {
            return;
        }

    }       

    /// <summary>
    /// Six values, formatted as in PDEntry5.
    /// </summary>
    internal static void PDEntry6(uint fnc,
                                  uint t1, int s1, object oData1,
                                  uint t2, int s2, object oData2,
                                  uint t3, int s3, object oData3,
                                  uint t4, int s4, object oData4,
                                  uint t5, int s5, object oData5,
                                  uint t6, int s6, object oData6)
    {
        if (bConsoleTrace)
        {
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc entry6 " + (oData1 == null ? "null" : oData1.ToString()) + ", " + (oData2 == null ? "null" : oData2.ToString()) + ", " + (oData3 == null ? "null" : oData3.ToString()) + ", " + (oData4 == null ? "null" : oData4.ToString()) + ", " + (oData5 == null ? "null" : oData5.ToString()) + ", " + (oData6 == null ? "null" : oData6.ToString()));
            space.Append(szIndent);

        }
        if (!bU2Trace)
        {
            return;
        }

    }       

    /// <summary>
    /// Seven values, formatted as in PDEntry5, with one indent unit added afterwards.
    /// </summary>
    internal static void PDEntry7(uint fnc,
                                  uint t1, int s1, object oData1,
                                  uint t2, int s2, object oData2,
                                  uint t3, int s3, object oData3,
                                  uint t4, int s4, object oData4,
                                  uint t5, int s5, object oData5,
                                  uint t6, int s6, object oData6,
                                  uint t7, int s7, object oData7)
    {
        if (bConsoleTrace)
        {
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc entry7 " + (oData1 == null ? "null" : oData1.ToString()) + ", " + (oData2 == null ? "null" : oData2.ToString()) + ", " + (oData3 == null ? "null" : oData3.ToString()) + ", " + (oData4 == null ? "null" : oData4.ToString()) + ", " + (oData5 == null ? "null" : oData5.ToString()) + ", " + (oData6 == null ? "null" : oData6.ToString()) + ", " + (oData7 == null ? "null" : oData7.ToString()));
            space.Append(szIndent);

        }
        if (!bU2Trace)
        {
            return;
        }
    }       

    /// <summary>
    /// Marks a point inside a function without changing the indent. mType and mID are not part of
    /// the console line.
    /// </summary>
    internal static void PDMarker(uint fnc,
                                 uint mType, uint mID)
    {
        if (bConsoleTrace)
        {
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc marker ");
        }
        if (!bU2Trace)
        {
            return;
        }

    }       

    /// <summary>
    /// Writes the same line shape as PDMarker with the marker1 label; oData1 is not printed.
    /// </summary>
    internal static void PDMarker1(uint fnc,
                                     uint mType, uint mID,
                                     uint t1, int s1, object oData1)
    {
        if (bConsoleTrace)
        {
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc marker1 ");
        }
        if (!bU2Trace)
        {
            return;
        }

    }       

    /// <summary>
    /// Prints one intermediate value tagged with the probe number, at the current depth. Example:
    /// probe 3 with oData1 null gives "&lt;prefix&gt;&lt;name&gt; fnc data 3: null".
    /// </summary>
    internal static void PDData1(uint fnc, uint probe,
                                     uint t1, int s1, object oData1)
    {
        if (bConsoleTrace)
        {
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc data " + probe.ToString() + ": " + (oData1 == null ? "null" : oData1.ToString()));
        }
        if (!bU2Trace)
        {
            return;
        }
    }       

    /// <summary>
    /// Two values after the probe number, joined by ", "; the indent is left unchanged.
    /// </summary>
    internal static void PDData2(uint fnc, uint probe,
                                     uint t1, int s1, object oData1,
                                     uint t2, int s2, object oData2)
    {
        if (bConsoleTrace)
        {
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc data2 " + probe.ToString() + ": " + (oData1 == null ? "null" : oData1.ToString()) + ", " + (oData2 == null ? "null" : oData2.ToString()));
        }
        if (!bU2Trace)
        {
            return;
        }

    }       

    /// <summary>
    /// Three values, same layout as PDData2.
    /// </summary>
    internal static void PDData3(uint fnc, uint probe,
                                     uint t1, int s1, object oData1,
                                     uint t2, int s2, object oData2,
                                     uint t3, int s3, object oData3)
    {
        if (bConsoleTrace)
        {
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc data3 " + probe.ToString() + ": " + (oData1 == null ? "null" : oData1.ToString()) + ", " + (oData2 == null ? "null" : oData2.ToString()) + ", " + (oData3 == null ? "null" : oData3.ToString()));
        }
        if (!bU2Trace)
        {
            return;
        }

    }       

    /// <summary>
    /// Four values, same layout as PDData2.
    /// </summary>
    internal static void PDData4(uint fnc, uint probe,
                                     uint t1, int s1, object oData1,
                                     uint t2, int s2, object oData2,
                                     uint t3, int s3, object oData3,
                                     uint t4, int s4, object oData4)
    {
        if (bConsoleTrace)
        {
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc data4 " + probe.ToString() + ": " + (oData1 == null ? "null" : oData1.ToString()) + ", " + (oData2 == null ? "null" : oData2.ToString()) + ", " + (oData3 == null ? "null" : oData3.ToString()) + ", " + (oData4 == null ? "null" : oData4.ToString()));
        }
        if (!bU2Trace)
        {
            return;
        }

    }       

    /// <summary>
    /// Five values, same layout as PDData2; data methods never alter space.
    /// </summary>
    internal static void PDData5(uint fnc, uint probe,
                                 uint t1, int s1, object oData1,
                                 uint t2, int s2, object oData2,
                                 uint t3, int s3, object oData3,
                                 uint t4, int s4, object oData4,
                                 uint t5, int s5, object oData5)
    {
        if (bConsoleTrace)
        {
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc data5 " + probe.ToString() + ": " + (oData1 == null ? "null" : oData1.ToString()) + ", " + (oData2 == null ? "null" : oData2.ToString()) + ", " + (oData3 == null ? "null" : oData3.ToString()) + ", " + (oData4 == null ? "null" : oData4.ToString()) + ", " + (oData5 == null ? "null" : oData5.ToString()));
        }
        if (!bU2Trace)
        {
            return;
        }
    }       

    internal static void PDStackTrace(uint fnc, uint probe)
    {
        if (!bU2Trace)
        {
            return;
        }
    }       

    /// <summary>
    /// Removes one indent unit before writing, so the exit line lines up with the matching PDEntry
    /// line. Here the UniTrace string is built after the console branch has shrunk the prefix,
    /// unlike the Fnc and Api exits.
    /// </summary>
    internal static void PDExit(uint fnc, int rc, ulong pdCodePath)
    {
        if (bConsoleTrace)
        {
            // The length check stops an unmatched exit from removing past the start; once space is
            // empty, further exits leave it empty. Removing two characters takes off one unit,
            // e.g. "| | " becomes "| ".
            if (space.Length > 0)
            {
                space.Remove(space.Length - 2, 2);
            }
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc exit, rc = " + rc.ToString());
        }
        String stmp = space +
            TraceID.TraceStr[GetFncIDFromECFID(fnc)] + " fnc exit, rc = " + rc.ToString();
        // Reported to UniTrace regardless of the local flags, as in PDEntry.
        UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bU2Trace)
        {
            return;
        }

    }       

    /// <summary>
    /// Console-only exit that prints the return code and then one value after " - ", shrinking the
    /// indent the same way as PDExit.
    /// </summary>
    internal static void PDExit1(uint fnc, int rc, ulong pdCodePath,
                                    uint t1, int s1, object oData1)
    {
        if (bConsoleTrace)
        {
            if (space.Length > 0)
            {
                space.Remove(space.Length - 2, 2);
            }
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc exit1, rc = " + rc.ToString() + " - " + (oData1 == null ? "null" : oData1.ToString()));
        }
        if (!bU2Trace)
        {
            return;
        }
    }       

    /// <summary>
    /// Two values after the return code, joined by ", ".
    /// </summary>
    internal static void PDExit2(uint fnc, int rc, ulong pdCodePath,
                                    uint t1, int s1, object oData1,
                                    uint t2, int s2, object oData2)
    {
        if (bConsoleTrace)
        {
            if (space.Length > 0)
            {
                space.Remove(space.Length - 2, 2);
            }
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc exit2, rc = " + rc.ToString() + " - " + (oData1 == null ? "null" : oData1.ToString()) + ", " + (oData2 == null ? "null" : oData2.ToString()));
        }
        if (!bU2Trace)
        {
            return;
        }
    }       

    /// <summary>
    /// Three values after the return code; indent handling as in PDExit.
    /// </summary>
    internal static void PDExit3(uint fnc, int rc, ulong pdCodePath,
                                    uint t1, int s1, object oData1,
                                    uint t2, int s2, object oData2,
                                    uint t3, int s3, object oData3)
    {
        if (bConsoleTrace)
        {
            if (space.Length > 0)
            {
                space.Remove(space.Length - 2, 2);
            }
            fnc = GetFncIDFromECFID(fnc);
            Console.WriteLine(space + TraceID.TraceStr[fnc] + " fnc exit3, rc = " + rc.ToString() + " - " + (oData1 == null ? "null" : oData1.ToString()) + ", " + (oData2 == null ? "null" : oData2.ToString()) + ", " + (oData3 == null ? "null" : oData3.ToString()));
        }
        if (!bU2Trace)
        {
            return;
        }
    }       

    /// <summary>
    /// if the data item is NULL, we'll store <NULL>, 
    /// if the data size is not given for a string, byte, or 
    /// byte[] data, it will be calcualted.  The type will also
    /// be adjusted to an appropriate hex dump type
    /// </summary>
    /// <param name="type"></param>
    /// <param name="size"></param>
    /// <param name="oData"></param>
    private unsafe static void PDFixUp(ref uint type, ref int size, ref Object oData)
    {
        // Null is replaced first so it falls into the string branch below and is sized from the
        // six-character placeholder: 6 chars * 2 bytes = 12.
        if (oData == null)
        {
            oData = "<NULL>";
        }
        if (oData is String)
        {
            // A positive caller-supplied size is kept. Only zero or negative sizes are computed,
            // at two bytes per UTF-16 char, so "abc" with size 0 becomes 6.
            if (size < 1)
            {
                size = ((String)oData).Length * sizeof(char);
            }
            // Only a string tagged PD_TYPE_STRING is retagged; a string arriving with any other
            // type keeps it.
            if (type == U2Connection.PD_TYPE_STRING)
            {
                type = U2Connection.PD_TYPE_HEXDUMP;
            }
        }
        else if (oData is System.IntPtr)
        {
            // Fixed-size types overwrite both the incoming size and type. IntPtr gives 4 or 8
            // depending on process bitness.
            size = sizeof(System.IntPtr);
            type = U2Connection.PD_TYPE_PTR;
        }
        else if (oData is System.Int16)
        {
            size = sizeof(Int16);
            type = U2Connection.PD_TYPE_SINT;
        }
        else if (oData is System.Int32)
        {
            size = sizeof(Int32);
            type = U2Connection.PD_TYPE_SINT;
        }
        else if (oData is System.Boolean)
        {
            // The bool is replaced by a boxed int, 1 or 0, so the stored value matches the
            // reported size of 4.
            oData = ((System.Boolean)oData) ? 1 : 0;
            size = sizeof(Int32);
            type = U2Connection.PD_TYPE_BOOL;
        }
        else if (oData is System.Single)
        {
            // Both floating types share PD_TYPE_DECIMAL; only the size, 4 or 8, tells them apart.
            size = sizeof(Single);
            type = U2Connection.PD_TYPE_DECIMAL;
        }
        else if (oData is System.Double)
        {
            size = sizeof(Double);
            type = U2Connection.PD_TYPE_DECIMAL;
        }
        else if (oData is byte[])
        {
            // As with strings, a positive caller size is kept even when it differs from the array
            // length.
            if (size < 1)
            {
                size = ((byte[])oData).Length;
            }
            type = U2Connection.PD_TYPE_HEXDUMP;
        }
        else if (oData is System.Byte)
        {
            size = sizeof(byte);
            type = U2Connection.PD_TYPE_HEXDUMP;
        }
        else
        {
            // Any other type, such as Int64 or a custom object, is replaced by its ToString text
            // and sized and typed like a string. The caller's size is always overwritten here,
            // unlike in the string branch.
            oData = oData.ToString();
            size = ((String)oData).Length * sizeof(char);
            type = U2Connection.PD_TYPE_HEXDUMP;
        }
    }

    /// <summary>
    /// Example: 0x0001002A &amp; 0xFFFF = 0x2A, so index 42 into TraceID.TraceStr. The high 16 bits
    /// are discarded and never affect the lookup.
    /// </summary>
    private static uint GetFncIDFromECFID(uint ecfID)
    {
        uint fnc = ecfID & 0xFFFF; //ID = 16 least significant bits of ecfID
        return fnc;
    }

    /* Setter that determine if trace output is written in console file
     */
    internal static bool ConsoleTraceSetting
    {
        get
        {
            return bConsoleTrace;
        }
        // bAnyTrace is recomputed on every set, including turning off. Turning off does not undo
        // the U2_CONSOLE redirection, which stays in place until CloseTraceConsole runs.
        set
        {
            bool oldVal = bConsoleTrace;
            bConsoleTrace = value;
            bAnyTrace = bU2Trace || bConsoleTrace;
            // If coming from false to true write Version info and redirect console output if environment variable U2_CONSOLE exists
            if(bConsoleTrace && !oldVal)
            {
                // The variable is read only at the moment console trace turns on; if it is absent,
                // Console output stays where it was.
                string szConsoleFilename = Environment.GetEnvironmentVariable("U2_CONSOLE");
                if (szConsoleFilename != null)
                {
                    twConsoleOrig = Console.Out;   // store original console write so we don't need to create a FileStream for it
                    // FileMode.Create truncates an existing file, so each false-to-true transition
                    // with U2_CONSOLE set starts the file empty.
                    fsConsole = new FileStream(szConsoleFilename, FileMode.Create); //Create FileStream for output
                    swConsole = new StreamWriter(fsConsole);
                    // With AutoFlush each trace line reaches the file without an explicit flush.
                    swConsole.AutoFlush = true;
                    Console.SetOut(swConsole);
                }
                // Runs after any redirection, so the version lines land in the file. They are
                // printed because bConsoleTrace is already true when FncData checks it.
                TraceVersion();
            }
        }
    }

    /// <summary>
    /// Undoes the U2_CONSOLE redirection. The original writer is restored before the stream is
    /// closed, so no Console write in between can hit a closed writer, and closing swConsole also
    /// closes fsConsole beneath it. Clearing the fields makes a second call do nothing.
    /// </summary>
    internal static void CloseTraceConsole()
    {
        if (swConsole != null)
        {
            Console.SetOut(twConsoleOrig);
            swConsole.Close();
            swConsole = null;
            fsConsole = null;
        }
    }

    //===
    // entry, exit, data

    /* wrapper API functions - wobjXXXX
     */
    internal static void ApiEntry(int uiTraceFunction)
    {
        // Pairs with ApiRetcode. The UniTrace line is built and sent before the flag check, so it
        // goes out even when both local flags are off. The console line is written at the current
        // depth and the indent grows afterwards.
        String stmp = space +
        TraceID.TraceStr[uiTraceFunction] + " api entry";
        UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " api entry");
            space.Append(szIndent);

        }
    }       

    internal static void ApiData(int uiTraceFunction, int uiProbe)
    {
        // Probe point inside an API call that never changes the indent. The UniTrace copy is sent
        // regardless of the local flags.
        String stmp = space + TraceID.TraceStr[uiTraceFunction] + " api data" + uiProbe.ToString();
        UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " api data " + uiProbe.ToString());
        }
    }       

    internal static void ApiData(int uiTraceFunction, int uiProbe, String szData)
    {
        // szData is concatenated as is, so a null string prints as nothing after the colon rather
        // than as null.
        String stmp = space + TraceID.TraceStr[uiTraceFunction] + " api data" + uiProbe.ToString() + ": " + szData;
        UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " api data " + uiProbe.ToString() + ": " + szData);
        }
    }       

    internal static void ApiData(int uiTraceFunction, int uiProbe, int iData)
    {
        // Same probe line with an integer value in decimal.
        String stmp = space + TraceID.TraceStr[uiTraceFunction] + " api data" + uiProbe.ToString() + ": " + iData.ToString();
        UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " api data " + uiProbe.ToString() + ": " + iData.ToString());
        }
    }       

    internal static void ApiData(int uiTraceFunction, int uiProbe, Boolean bData)
    {
        // The value prints as True or False.
        String stmp = space + TraceID.TraceStr[uiTraceFunction] + " api data" + uiProbe.ToString() + ": " + bData.ToString();
        UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bAnyTrace)
        {
            return;
        }

        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " api data " + uiProbe.ToString() + ": " + bData.ToString());
        }
    }       

    internal static void ApiData(int uiTraceFunction, int uiProbe, ConnectionState sState)
    {
        // sState prints as its enum member name, e.g. Open.
        String stmp = space + TraceID.TraceStr[uiTraceFunction] + " api data" + uiProbe.ToString() + ": " + sState.ToString();
        UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " api data " + uiProbe.ToString() + ": " + sState.ToString());
        }
    }       

    internal static void ApiData(int uiTraceFunction, int uiProbe, Type tType)
    {
        // A Type is concatenated through its ToString, which gives the full type name, e.g.
        // System.Int32.
        String stmp = space + TraceID.TraceStr[uiTraceFunction] + " api data" + uiProbe.ToString() + ": " + tType;
        UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " api data " + uiProbe.ToString() + ": " + tType);
        }
    }       

    internal static void ApiData(int uiTraceFunction, int uiProbe, U232.SQL_TYPE tType)
    {
        // The enum value prints as its member name.
        String stmp = space + TraceID.TraceStr[uiTraceFunction] + " api data" + uiProbe.ToString() + ": " + tType;
        UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " api data " + uiProbe.ToString() + ": " + tType);
        }
    }       

    internal static void ApiRetcode(int uiTraceFunction, int uiRc)
    {
        // The UniTrace prefix is taken before the indent is reduced, so with console trace on it
        // is one unit deeper than the entry line. The console line is written after the reduction
        // and lines up with its ApiEntry.
        String stmp = space +
        TraceID.TraceStr[uiTraceFunction] +
        " api exit, rc = " + uiRc.ToString();
        UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            if (space.Length > 0)
            {
                space.Remove(space.Length - 2, 2);
            }
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " api exit, rc = " + uiRc.ToString());
        }
    }       

    internal static void ApiRetcode(int uiTraceFunction, Boolean bRc)
    {
        // Boolean return code, printed as True or False; indent handling matches the int overload.
        String stmp = space +
        TraceID.TraceStr[uiTraceFunction] +
        " api exit, rc = " + bRc.ToString();
        UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bAnyTrace)
        {
            return;
        }

        if (bConsoleTrace)
        {
            if (space.Length > 0)
            {
                space.Remove(space.Length - 2, 2);
            }
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " api exit, rc = " + bRc.ToString());
        }
    }       

    internal static void ApiRetcode(int uiTraceFunction)
    {
        // Shorthand that reports a return code of 0.
        ApiRetcode(uiTraceFunction, 0);
    }       

    public static void FncEntry(int uiTraceFunction)
    {
        // Public entry marker behaving like ApiEntry but labelled fnc entry. Each call must be
        // followed by one FncRetcode to keep the shared indent balanced.
        String stmp = space +
        TraceID.TraceStr[uiTraceFunction] + " fnc entry";
        UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc entry");
            space.Append(szIndent);

        }
    }       

    /* class specific functions for trace of return values
     */
    public static void FncRetcode(int uiTraceFunction, int uiRc)
    {
        // The indent is reduced only when console trace is on, matching FncEntry, which grows it
        // only then.
        String stmp = space +
        TraceID.TraceStr[uiTraceFunction] +
        " fnc exit, rc = " + uiRc.ToString();
        UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            if (space.Length > 0)
            {
                space.Remove(space.Length - 2, 2);
            }
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc exit, rc = " + uiRc.ToString());
        }
    }       

    internal static void FncRetcode(int uiTraceFunction, Boolean bRc)
    {
        // Boolean return code, printed as True or False.
        String stmp = space +
        TraceID.TraceStr[uiTraceFunction] +
        " fnc exit, rc = " + bRc.ToString();
        UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            if (space.Length > 0)
            {
                space.Remove(space.Length - 2, 2);
            }
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc exit, rc = " + bRc.ToString());
        }
    }       

    public static void FncRetcode(int uiTraceFunction)
    {
        // Shorthand that reports a return code of 0.
        FncRetcode(uiTraceFunction, 0);
    }       

    /* class specific functions for trace of intermediate data - wcwXXXX
     */
    public static void FncData(int uiTraceFunction, int uiProbe)
    {
        // The only FncData overload that also reports to UniTrace; the others write to the console
        // alone.
        String stmp = space + TraceID.TraceStr[uiTraceFunction] + " fnc data, rc = " + uiProbe.ToString();
        UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), stmp);
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString());
        }
    }       

    internal static void FncData(int uiTraceFunction, int uiProbe, IntPtr upiData)
    {
        // The pointer prints as its numeric value in decimal.
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + upiData.ToString());
        }
    }       

    public static void FncData(int uiTraceFunction, int uiProbe, int uiData)
    {
        // Console-only; nothing goes out when bAnyTrace is false.
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + uiData.ToString());
        }
    }       

    public static void FncData(int uiTraceFunction, int uiProbe, Boolean bData)
    {
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + bData.ToString());
        }
    }       

    internal static void FncData(int uiTraceFunction, int uiProbe, U232.RETCODE rcData)
    {
        // The return code prints as its enum member name.
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + rcData.ToString());
        }
    }       

    public static void FncData(int uiTraceFunction, int uiProbe, String szData)
    {
        // Null becomes the text null only after the flag check, so with tracing off no further
        // work is done.
        if (!bAnyTrace)
        {
            return;
        }
        if (szData == null)
        {
            szData = "null";
        }

        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + szData);
        }
    }       

    internal static void FncDataPW(int uiTraceFunction, int uiProbe, String szData)
    {
        // The early return skips the call to U2Connection.RemoveConnectionStringPassword entirely
        // when tracing is off. The null substitution hands it a non-null string, and its result
        // goes to the plain FncData overload, which repeats the flag check.
        if (!bAnyTrace)
        {
            return;
        }
        if (szData == null)
        {
            szData = "null";
        }

        FncData(uiTraceFunction, uiProbe, U2Connection.RemoveConnectionStringPassword(szData, true));
    }       

    internal static void FncData_nc(int uiTraceFunction, int uiProbe, String szData)
    {
        // Writes to the console with no check of bAnyTrace or bConsoleTrace, so callers decide
        // whether it runs.
        if (szData == null)
        {
            szData = "null";
        }
        Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + szData);
    }       

    internal static void FncData(int uiTraceFunction, int uiProbe, String szData1, String szData2)
    {
        // Prints both strings joined by ", ", with each null replaced by the text null.
        if (!bAnyTrace)
        {
            return;
        }
        if (szData1 == null)
        {
            szData1 = "null";
        }
        if (szData2 == null)
        {
            szData2 = "null";
        }

        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + szData1 + ", " + szData2);
        }
    }

    internal static void FncDataPW(int uiTraceFunction, int uiProbe, String szData1, String szData2)
    {
        // Treats szData1 as a key and szData2 as its value. The comparison is ordinal and
        // case-sensitive, so only the exact keys password and pwd have the value replaced by eight
        // asterisks; for example ("pwd", "secret") prints "pwd, ********".
        if (!bAnyTrace)
        {
            return;
        }
        if (szData1 == null)
        {
            szData1 = "null";
        }
        if (szData2 == null)
        {
            szData2 = "null";
        }

        FncData(uiTraceFunction, uiProbe, szData1, (szData1 == "password" || szData1 == "pwd") ? "********" : szData2);
    }       

    internal static void FncData(int uiTraceFunction, int uiProbe, IntPtr uiData1, IntPtr uiData2)
    {
        // The two values are separated by a single space, not a comma.
        if (!bAnyTrace)
        {
            return;
        }

        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + uiData1.ToString() + " " + uiData2.ToString());
        }
    }       

    internal static void FncData(int uiTraceFunction, int uiProbe, int uiData1, int uiData2)
    {
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + uiData1.ToString() + " " + uiData2.ToString());
        }
    }       

    internal static void FncData(int uiTraceFunction, int uiProbe, IntPtr upiData, int uiData)
    {
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + upiData.ToString() + " " + uiData.ToString());
        }
    }       

    /* generic functions with non class specific trace tokens wUniTrace.TraceXXXX
     */
    internal static void FncEntryAlt(int uiTraceFunction)
    {
        // Console-only twin of FncEntry: nothing goes to UniTrace, but the indent still grows, so
        // it pairs with FncRetcodeAlt.
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc entry");
            space.Append(szIndent);

        }
    }       


    /* non class specific variant of the API return trace function FncRetcode() above
     */
    internal static void FncRetcodeAlt(int uiTraceFunction, int uiRc)
    {
        // Console-only twin of FncRetcode that shrinks the indent before writing, with the same
        // guard against an empty prefix.
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            if (space.Length > 0)
            {
                space.Remove(space.Length - 2, 2);
            }
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc exit, rc = " + uiRc.ToString());
        }
    }       

    internal static void FncRetcodeAlt(int uiTraceFunction)
    {
        // Shorthand that reports a return code of 0.
        FncRetcodeAlt(uiTraceFunction, 0);
    }       


    /* non class specific variant of the API return trace function FncData() above
     */
    internal static void FncDataAlt(int uiTraceFunction, int uiProbe)
    {
        // Console-only probe line; the indent is left unchanged.
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString());
        }
    }       

    internal static void FncDataAlt(int uiTraceFunction, int uiProbe, IntPtr upiData)
    {
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + upiData.ToString());
        }
    }       

    internal static void FncDataAlt(int uiTraceFunction, int uiProbe, Boolean bData)
    {
        if (!bAnyTrace)
        {
            return;
        }

        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + bData.ToString());
        }
    }       

    internal static void FncDataAlt(int uiTraceFunction, int uiProbe, U232.RETCODE rcData)
    {
        if (!bAnyTrace)
        {
            return;
        }
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + rcData.ToString());
        }
    }       

    internal static void FncDataAlt(int uiTraceFunction, int uiProbe, String szData)
    {
        // Null becomes the text null only after the flag check.
        if (!bAnyTrace)
        {
            return;
        }
        if (szData == null)
        {
            szData = "null";
        }

        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + szData);
        }
    }       

    internal static void FncDataAlt(int uiTraceFunction, int uiProbe, IntPtr uiData1, IntPtr uiData2)
    {
        if (!bAnyTrace)
        {
            return;
        }
        // The two values are separated by a single space.
        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + uiData1.ToString() + " " + uiData2.ToString());
        }
    }       

    internal static void FncDataAlt(int uiTraceFunction, int uiProbe, int uiData1, int uiData2)
    {
        if (!bAnyTrace)
        {
            return;
        }

        if (bConsoleTrace)
        {
            Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + uiData1.ToString() + " " + uiData2.ToString());
        }
    }       


    internal static void FncDataAlt_nc(int uiTraceFunction, int uiProbe, String szData)
    {
        // Like FncData_nc, writes with no flag check at all.
        if (szData == null)
        {
            szData = "null";
        }
        Console.WriteLine(space + TraceID.TraceStr[uiTraceFunction] + " fnc data " + uiProbe.ToString() + ": " + szData);
    }       

    internal static void TraceVersion()
    {
        // Emits the assembly version and the runtime version as probes 10 and 11. Because both go
        // through FncData, they appear only while console trace is on; when called from
        // SetU2TraceOn alone, they produce no output.
        String szU2DataClientVersion = "Version: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        FncData(235, 10, szU2DataClientVersion);

        String szU2DataClientFramework = "Framework: " + System.Environment.Version;
        FncData(235, 11, szU2DataClientFramework);
    }       

    public static Boolean IsTraceOn()
    {
        // Reflects only whether UniTrace has a log file, independent of bU2Trace, bConsoleTrace
        // and bAnyTrace.
        return UniTrace.TraceLogFile != null;
    }       

    internal static void SetU2TraceOn()
    {
        // The version is written only when no trace was active before, so a repeat call, or a call
        // while console trace is on, does not repeat the version lines.
        bU2Trace = true;
        if (!bAnyTrace)
        {
            bAnyTrace = true;
            TraceVersion();
        }
    }

    internal static void SetU2TraceOff()
    {
        bU2Trace = false;
        // bAnyTrace falls back to bConsoleTrace, so console output continues if it was on.
        bAnyTrace = bConsoleTrace;
    }

    /// @endcond
}
