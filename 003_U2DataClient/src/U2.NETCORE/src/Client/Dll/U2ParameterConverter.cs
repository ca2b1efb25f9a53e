/*
 * Lets design-time code serialization rebuild a U2Parameter as a constructor call. ConvertTo
 * records which parameter properties differ from their defaults as bit flags and picks the
 * shortest public U2Parameter constructor overload that can carry them. It wraps that constructor
 * and its argument values in an InstanceDescriptor. Any other conversion, or a missing overload,
 * falls through to ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.ComponentModel.Design.Serialization;

namespace U2.Data.Client {
  internal sealed class U2ParameterConverter : ExpandableObjectConverter {
    // converter classes should have public ctor

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
      U2Trace.ApiEntry(APICALLS.U2ParameterConverter_CanConvertTo);
      U2Trace.ApiData(APICALLS.U2ParameterConverter_CanConvertTo, ADP.DATA_DestinationType, destinationType);
      bool result;
      // Claiming InstanceDescriptor support is what makes serializers call ConvertTo below for it.
      if (destinationType == typeof(InstanceDescriptor)) {
        result = true;
      } else {
        result = base.CanConvertTo(context, destinationType);
      }
      U2Trace.ApiRetcode(APICALLS.U2ParameterConverter_CanConvertTo, result);
      return result;
    }

    // ignoring localization
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
      object result = null;
      U2Trace.ApiEntry(APICALLS.U2ParameterConverter_ConvertTo);
      U2Trace.ApiData(APICALLS.U2ParameterConverter_ConvertTo, ADP.DATA_DestinationType, destinationType);
      if (destinationType == null) {
        throw ADP.ArgumentNull("destinationType");
      }

      // Only a U2Parameter going to an InstanceDescriptor gets special handling, and result stays
      // null for anything else.
      if ((destinationType == typeof(InstanceDescriptor)) && (value is U2Parameter)) {
        U2Parameter p = (U2Parameter)value;
        // Bits are 0x01 for a non-Char type, 0x02 for a nonzero size, 0x04 for a source column,
        // 0x08 for a value and 0x10 for any other non-default setting.
        int flags = 0;
        if (U2Type.Char != p.U2Type) {
          flags |= 0x01;
        }
        if (0 != p.Size) {
          flags |= 0x02;
        }
        if (!ADP.IsEmpty(p.SourceColumn)) {
          flags |= 0x04;
        }
        if (null != p.Value) {
          flags |= 0x08;
        }
        // Any one of these non-defaults forces the full ten-argument constructor, because no
        // shorter overload carries them.
        if ((ParameterDirection.Input != p.Direction) || p.IsNullable || (0 != p.Precision) || (0 != p.Scale) || (DataRowVersion.Current != p.SourceVersion)) {
          flags |= 0x10;
        }

        Type[] ctorParams;
        object[] ctorValues;
        // Example: Char type with Size 10 gives flags 2, so the (name, type, size) overload is
        // used. A non-Char type with a value gives 0x01|0x08 = 9, which has no case and uses the
        // full overload.
        switch (flags) {
          case 0:
          case 1:
            ctorParams = new Type[] { typeof(string), typeof(U2Type) };
            ctorValues = new object[] { p.ParameterName, p.U2Type };
            break;
          case 2:
          case 3:
            ctorParams = new Type[] { typeof(string), typeof(U2Type), typeof(int) };
            ctorValues = new object[] { p.ParameterName, p.U2Type, p.Size };
            break;
          // A source column without a value or other non-defaults always includes Size, even when
          // it is zero.
          case 4:
          case 5:
          case 6:
          case 7:
            ctorParams = new Type[] { typeof(string), typeof(U2Type), typeof(int), typeof(string) };
            ctorValues = new object[] { p.ParameterName, p.U2Type, p.Size, p.SourceColumn };
            break;
          // The (name, value) overload fits only when the value is the sole non-default and the
          // type is Char.
          case 8:
            ctorParams = new Type[] { typeof(string), typeof(object) };
            ctorValues = new object[] { p.ParameterName, p.Value };
            break;
          default:
            ctorParams = new Type[] { typeof(string), typeof(U2Type), typeof(int), typeof(ParameterDirection), typeof(bool), typeof(byte), typeof(byte), typeof(string), typeof(DataRowVersion), typeof(object) };
            ctorValues = new object[] { p.ParameterName, p.U2Type, p.Size, p.Direction, p.IsNullable, p.Precision, p.Scale, p.SourceColumn, p.SourceVersion, p.Value };
            break;
        }
        ConstructorInfo constructor = typeof(U2Parameter).GetConstructor(ctorParams);
        // If no overload matches, result stays null and the base converter below handles the
        // request.
        if (null != constructor) {
          result = new InstanceDescriptor(constructor, ctorValues);
        }
      }

      if (result == null) {
        result = base.ConvertTo(context, culture, value, destinationType);
      }
      U2Trace.ApiRetcode(APICALLS.U2ParameterConverter_ConvertTo);
      return result;
    }
  }
}
