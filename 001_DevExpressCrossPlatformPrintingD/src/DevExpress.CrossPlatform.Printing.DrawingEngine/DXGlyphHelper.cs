/*
 * Compiles, once per closed generic type, expression-tree delegates that build glyph-run, cluster
 * and glyph objects through constructors and property setters found by reflection, including
 * non-public constructors. The static constructor builds all three delegates, and the public
 * Create methods only forward to them. Helper types are resolved by name inside the namespace and
 * assembly of TDXCluster. The file also declares interop layouts for Pango glyph data, a list of
 * native libraries and cairo font types.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyVersion("1.0.14.0")]

namespace DevExpress.CrossPlatform.Printing.DrawingEngine
{
	internal class DXGlyphHelper<TGlyphRunInfo, TDXCluster, TDXGlyph>
	{
		/// <summary>
		/// Stays usable only if the static constructor succeeded, since it is assigned nowhere
		/// else.
		/// </summary>
		private static Func<string, List<IList<TDXCluster>>, PointF, string, float, FontStyle, TGlyphRunInfo> createGlyphRunInfo;

		private static Func<IList<TDXGlyph>, string, int, int, byte, TDXCluster> createDXCluster;

		private static Func<ushort, float, float, float, TDXGlyph> createDXGlyph;

		/// <summary>
		/// A missing type, constructor, property or enum member throws here. The runtime wraps it
		/// in TypeInitializationException, and every later use of this closed type fails the same
		/// way.
		/// </summary>
		static DXGlyphHelper()
		{
			createGlyphRunInfo = CreateDelegateFor_CreateGlyphRunInfo();
			createDXCluster = CreateDelegateFor_CreateDXCluster();
			createDXGlyph = CreateDelegateFor_CreateDXGlyph();
		}

		private static Func<string, List<IList<TDXCluster>>, PointF, string, float, FontStyle, TGlyphRunInfo> CreateDelegateFor_CreateGlyphRunInfo()
		{
			// TGlyphRunInfo needs a parameterless constructor. If none is found this is null, and
			// Expression.New throws.
			ConstructorInfo constructor = GetConstructor(typeof(TGlyphRunInfo));
			ParameterExpression parameterExpression = global::System.Linq.Expressions.Expression.Parameter(typeof(TGlyphRunInfo), "result");
			ParameterExpression parameterExpression2 = global::System.Linq.Expressions.Expression.Parameter(typeof(string), "text");
			ParameterExpression parameterExpression3 = global::System.Linq.Expressions.Expression.Parameter(typeof(List<IList<TDXCluster>>), "clusters");
			ParameterExpression parameterExpression4 = global::System.Linq.Expressions.Expression.Parameter(typeof(PointF), "location");
			ParameterExpression parameterExpression5 = global::System.Linq.Expressions.Expression.Parameter(typeof(string), "familyName");
			ParameterExpression parameterExpression6 = global::System.Linq.Expressions.Expression.Parameter(typeof(float), "fontSize");
			ParameterExpression parameterExpression7 = global::System.Linq.Expressions.Expression.Parameter(typeof(FontStyle), "fontStyle");
			// The block creates the object and assigns Text, Clusters, Location, FamilyName,
			// FontSize and FontStyle in that order, then returns it. Each property must exist with
			// a setter that accepts the parameter type, or building the tree throws.
			return global::System.Linq.Expressions.Expression.Lambda<Func<string, List<IList<TDXCluster>>, PointF, string, float, FontStyle, TGlyphRunInfo>>(global::System.Linq.Expressions.Expression.Block(typeof(TGlyphRunInfo), new ParameterExpression[1] { parameterExpression }, global::System.Linq.Expressions.Expression.Assign(parameterExpression, global::System.Linq.Expressions.Expression.New(constructor)), global::System.Linq.Expressions.Expression.Assign(global::System.Linq.Expressions.Expression.Property(parameterExpression, "Text"), parameterExpression2), global::System.Linq.Expressions.Expression.Assign(global::System.Linq.Expressions.Expression.Property(parameterExpression, "Clusters"), parameterExpression3), global::System.Linq.Expressions.Expression.Assign(global::System.Linq.Expressions.Expression.Property(parameterExpression, "Location"), parameterExpression4), global::System.Linq.Expressions.Expression.Assign(global::System.Linq.Expressions.Expression.Property(parameterExpression, "FamilyName"), parameterExpression5), global::System.Linq.Expressions.Expression.Assign(global::System.Linq.Expressions.Expression.Property(parameterExpression, "FontSize"), parameterExpression6), global::System.Linq.Expressions.Expression.Assign(global::System.Linq.Expressions.Expression.Property(parameterExpression, "FontStyle"), parameterExpression7), parameterExpression), parameterExpression2, parameterExpression3, parameterExpression4, parameterExpression5, parameterExpression6, parameterExpression7).Compile();
		}

		private static Func<IList<TDXGlyph>, string, int, int, byte, TDXCluster> CreateDelegateFor_CreateDXCluster()
		{
			Type type = GetType("StringView");
			Type type2 = GetType("DXLineBreakpoint");
			Type type3 = GetType("DXBreakCondition");
			// Expects a TDXCluster constructor taking glyphs, a StringView, a DXLineBreakpoint, a
			// byte and a bool, in exactly that order.
			ConstructorInfo constructor = GetConstructor(typeof(TDXCluster), typeof(IList<TDXGlyph>), type, type2, typeof(byte), typeof(bool));
			ConstructorInfo constructor2 = GetConstructor(type, typeof(string), typeof(int), typeof(int));
			ConstructorInfo constructor3 = GetConstructor(type2, type3, typeof(char));
			ParameterExpression parameterExpression = global::System.Linq.Expressions.Expression.Parameter(typeof(IList<TDXGlyph>), "dxGlyphs");
			ParameterExpression parameterExpression2 = global::System.Linq.Expressions.Expression.Parameter(typeof(string), "text");
			ParameterExpression parameterExpression3 = global::System.Linq.Expressions.Expression.Parameter(typeof(int), "offset");
			ParameterExpression parameterExpression4 = global::System.Linq.Expressions.Expression.Parameter(typeof(int), "length");
			ParameterExpression parameterExpression5 = global::System.Linq.Expressions.Expression.Parameter(typeof(byte), "bidiLevel");
			// Each cluster gets a new StringView over (text, offset, length). Its breakpoint is
			// fixed to the Neutral break condition with a space character, and the trailing bool
			// is the constant false. Enum.Parse throws if DXBreakCondition has no Neutral member.
			return global::System.Linq.Expressions.Expression.Lambda<Func<IList<TDXGlyph>, string, int, int, byte, TDXCluster>>(global::System.Linq.Expressions.Expression.New(constructor, parameterExpression, global::System.Linq.Expressions.Expression.New(constructor2, parameterExpression2, parameterExpression3, parameterExpression4), global::System.Linq.Expressions.Expression.New(constructor3, global::System.Linq.Expressions.Expression.Constant(Enum.Parse(type3, "Neutral"), type3), global::System.Linq.Expressions.Expression.Constant(' ')), parameterExpression5, global::System.Linq.Expressions.Expression.Constant(false)), parameterExpression, parameterExpression2, parameterExpression3, parameterExpression4, parameterExpression5).Compile();
		}

		private static Func<ushort, float, float, float, TDXGlyph> CreateDelegateFor_CreateDXGlyph()
		{
			Type type = GetType("DXGlyphOffset");
			ConstructorInfo constructor = GetConstructor(type, typeof(float), typeof(float));
			// TDXGlyph is built from an index, an advance and a DXGlyphOffset. The offset type is
			// looked up beside TDXCluster, not beside TDXGlyph.
			ConstructorInfo constructor2 = GetConstructor(typeof(TDXGlyph), typeof(ushort), typeof(float), type);
			ParameterExpression parameterExpression = global::System.Linq.Expressions.Expression.Parameter(typeof(ushort), "index");
			ParameterExpression parameterExpression2 = global::System.Linq.Expressions.Expression.Parameter(typeof(float), "advance");
			ParameterExpression parameterExpression3 = global::System.Linq.Expressions.Expression.Parameter(typeof(float), "xOffset");
			ParameterExpression parameterExpression4 = global::System.Linq.Expressions.Expression.Parameter(typeof(float), "yOffset");
			// The offset object is constructed inline from xOffset and yOffset before the outer
			// glyph constructor runs.
			return global::System.Linq.Expressions.Expression.Lambda<Func<ushort, float, float, float, TDXGlyph>>(global::System.Linq.Expressions.Expression.New(constructor2, parameterExpression, parameterExpression2, global::System.Linq.Expressions.Expression.New(constructor, parameterExpression3, parameterExpression4)), parameterExpression, parameterExpression2, parameterExpression3, parameterExpression4).Compile();
		}

		private static ConstructorInfo GetConstructor(Type type, params Type[] parameterTypes)
		{
			// Matches parameter types exactly and returns null rather than throwing when nothing
			// matches, so a failure shows up later in Expression.New.
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, parameterTypes, null);
		}

		private static Type GetType(string typeName)
		{
			Type typeFromHandle = typeof(TDXCluster);
			// For example, if TDXCluster is in namespace N, "StringView" becomes "N.StringView".
			// Nested or differently namespaced types cannot be found this way.
			string typeName2 = typeFromHandle.Namespace + "." + typeName;
			Type type = typeFromHandle.Assembly.GetType(typeName2);
			if (type == null)
			{
				// Fails fast with the full name that was searched, instead of returning null.
				throw new Exception("The " + typeName2 + " type isn't found.");
			}
			return type;
		}

		public static TGlyphRunInfo CreateGlyphRunInfo(string text, List<IList<TDXCluster>> clusters, PointF location, string familyName, float fontSize, FontStyle fontStyle)
		{
			return createGlyphRunInfo(text, clusters, location, familyName, fontSize, fontStyle);
		}

		public static TDXCluster CreateDXCluster(IList<TDXGlyph> dxGlyphs, string text, int offset, int length, byte bidiLevel)
		{
			return createDXCluster(dxGlyphs, text, offset, length, bidiLevel);
		}

		/// <summary>
		/// Here glyph is passed as the compiled delegate's index parameter and width as its advance
		/// parameter.
		/// </summary>
		public static TDXGlyph CreateDXGlyph(ushort glyph, float width, float xOffset, float yOffset)
		{
			return createDXGlyph(glyph, width, xOffset, yOffset);
		}
	}
	/// <summary>
	/// Members take implicit values 0 through 9 in declaration order, so inserting or reordering
	/// members changes existing numbers.
	/// </summary>
	internal enum Library
	{
		GLib,
		GObject,
		Cairo,
		Gio,
		Atk,
		Pango,
		PangoCairo,
		Gdk,
		GdkPixbuf,
		Gtk
	}
	/// <summary>
	/// Sequential layout makes field order the marshaling order, so fields must not be reordered.
	/// glyphs and log_clusters are raw native pointers that are sized by num_glyphs.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct PangoGlyphString
	{
		public int num_glyphs;

		public IntPtr glyphs;

		public IntPtr log_clusters;
	}
	/// <summary>
	/// offset and length are followed by num_chars and then analysis as a raw pointer. Their order
	/// sets each field's position for marshaling.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct PangoItem
	{
		public int offset;

		public int length;

		public int num_chars;

		public IntPtr analysis;
	}
	/// <summary>
	/// Implicit values 0 through 4 follow declaration order. They must line up with cairo's numeric
	/// font-type values when compared with results from native calls.
	/// </summary>
	public enum cairo_font_type_t
	{
		CAIRO_FONT_TYPE_TOY,
		CAIRO_FONT_TYPE_FT,
		CAIRO_FONT_TYPE_WIN32,
		CAIRO_FONT_TYPE_QUARTZ,
		CAIRO_FONT_TYPE_USER
	}
}
