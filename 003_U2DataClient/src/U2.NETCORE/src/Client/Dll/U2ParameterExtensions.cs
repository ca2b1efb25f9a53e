/*
 * Extension methods move data between a U2Parameter's Value and a List of objects of type T. Both
 * build a U2Reflection.U2ReflectionClass for T and hand it the work, wrapping each call in
 * Info-level UniTrace enter and exit records.
 */
using System.Collections.Generic;
using System.Diagnostics;
using U2.Data.Client.Common;

namespace U2.Data.Client {
  public static class U2ParameterExtensions {
    public static List<T> MV_To_POCO<T>(this U2Parameter pU2Parameter, byte pFieldMark = 254, byte pValueMark = 253, bool ThrowExceptionOnError = false) {
      UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Parameter::MV_To_POCO<T>( bool ThrowExceptionOnError = false)");
      // Value is cast directly, so a parameter holding a non-string value throws
      // InvalidCastException here.
      var vBuild = (string)pU2Parameter.Value;
      var vReflectionClass = new U2Reflection.U2ReflectionClass(typeof(T), null);
      var retval = vReflectionClass.MV_To_POCO<T>(vBuild, ThrowExceptionOnError);
      UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Parameter::MV_To_POCO<T>( bool ThrowExceptionOnError = false)");
      return retval;
    }

    /// <summary>
    /// The mark bytes are passed through to the reflection class. They default to 254 as the field
    /// mark and 253 as the value mark.
    /// </summary>
    public static void POCO_To_MV<T>(this U2Parameter pU2Parameter, List<T> pList, byte pFieldMark = 254, byte pValueMark = 253, bool ThrowExceptionOnError = false) {
      UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Parameter::POCO_To_MV<T>(this U2Parameter pU2Parameter, List<T> pList, byte pFieldMark = 254, byte pValueMark = 253, bool ThrowExceptionOnError = false)");
      var vReflectionClass = new U2Reflection.U2ReflectionClass(typeof(T), null);
      // Overwrites whatever the parameter held before with the string built from the list.
      pU2Parameter.Value = vReflectionClass.POCO_To_MV<T>(pList, pFieldMark, pValueMark, ThrowExceptionOnError);
      UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Parameter::POCO_To_MV<T>(this U2Parameter pU2Parameter, List<T> pList, byte pFieldMark = 254, byte pValueMark = 253, bool ThrowExceptionOnError = false)");
    }
  }
}
