/*
 * Declares COM interfaces and one enum so .NET code can make early-bound calls into two native
 * libraries: datasets and field info in ZB, and map layers and map views in ZuluLib. Each
 * interface is dual and carries a fixed Guid and a TypeIdentifier, so the runtime treats it as
 * equivalent to another type with the same identity. Calls go through the vtable by position, so
 * member order must match the native layout. The _VtblGap placeholders fill the slots between
 * declared members. Strings cross as BSTR, and booleans cross as VARIANT_BOOL.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ZB 
{
    #region  Enums 
    /// <summary>
    /// The values are implicit, running from 0 to 4. They are sent to native code as integers, so
    /// the order of the members must stay as declared.
    /// </summary>
    [TypeIdentifier("12507360-0b01-11d2-b55d-444553540000", "ZB.zbNameType")]
    [Guid("12507385-0B01-11D2-B55D-444553540000")]
    public enum zbNameType 
    {
        zbShortName,
        zbFullName,
        zbUserName,
        zbNickName,
        zbModelName,
    }

    #endregion 
    #region Interface 

    /// <summary>
    /// Reads field metadata and values from a record set. A caller moves with MoveFirst and
    /// MoveNext, reads the current row through the indexer, and stops when Eof is true.
    /// </summary>
    [ComImport]
    [TypeIdentifier()]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("12507364-0B01-11D2-B55D-444553540000")]
    public interface IZbDataset 
    {
        /// <summary>
        /// The name reserves 2 vtable slots, so the FieldCount getter lands on the third slot after
        /// the dispatch base. Removing it or changing its number shifts every later member onto the
        /// wrong native function.
        /// </summary>
        void _VtblGap1_2();
        /// <summary>
        /// This getter has no setter here, so FieldCount is read-only from .NET.
        /// </summary>
        int FieldCount { [DispId(3)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I4)] get; }
        void _VtblGap2_1();
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetFieldIndexByName([In] zbNameType NameType, [In] [MarshalAs(UnmanagedType.BStr)] string Name);

        /// <summary>
        /// The indexer takes a zero-based or native field index and exchanges the value as a BSTR.
        /// Through IndexerName, other .NET languages see it as FieldValue, while C# writes
        /// dataset[i].
        /// </summary>
        [DispId(6)]
        [IndexerName("FieldValue")]
        string this[[In] int Index] { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr)] [param: In] set; }

        void _VtblGap3_1();
        /// <summary>
        /// VARIANT_BOOL uses -1 for true and 0 for false, and the marshaller maps these to a .NET
        /// bool.
        /// </summary>
        bool Eof { [DispId(8)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.VariantBool)] get; }
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool MoveFirst();

        void _VtblGap4_2();
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool MoveNext();
        void _VtblGap5_2();

        /// <summary>
        /// This is a plain method named like a property accessor. It keeps its vtable slot at
        /// DispId 15 and returns the field's display text as a BSTR, separate from the raw indexer
        /// value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        string get_FieldDisplayValue([In] int Index);

        void _VtblGap6_6();
        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IZbFieldInfo GetFieldInfo([In] int Index);
    }

    /// <summary>
    /// The Name property is both read and written through DispId 1, so both accessors share one
    /// dispatch id.
    /// </summary>
    [ComImport]
    [TypeIdentifier()]
    [Guid("12507370-0B01-11D2-B55D-444553540000")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IZbFieldInfo 
    {
        string Name { [DispId(1)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr)] [param: In] [DispId(1)] set; }
    }

    /// <summary>
    /// QueryByExample sends QueryStrings and Fields as VARIANTs (UnmanagedType.Struct on object).
    /// Because the interface is ComImport, C# callers may leave off the ref keyword on its optional
    /// ref parameters.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeIdentifier()]
    [Guid("1250736C-0B01-11D2-B55D-444553540000")]
    public interface IZbQueryInfo 
    {
        string Name { [DispId(1)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// This gap holds 9 slots, which moves QueryByExample to DispId 10.
        /// </summary>
        void _VtblGap1_9();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool QueryByExample([In] [MarshalAs(UnmanagedType.Struct)] object QueryStrings, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object Fields, [In] [Out] [Optional] ref int QueryResult, [In] [Out] [Optional] [MarshalAs(UnmanagedType.Interface)] ref IZbDataset DataSet);
    }

    #endregion 

}


namespace ZuluLib 
{
    #region Interface 

    /// <summary>
    /// DefaultMember("Name") and DispId 0 both make Name the default property for late-bound
    /// callers.
    /// </summary>
    [ComImport]
    [DefaultMember("Name")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeIdentifier()]
    [Guid("12507024-0B01-11D2-B55D-444553540000")]
    public interface ILayer 
    {
        void _VtblGap1_1();
        
        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        
        void _VtblGap2_1();
        
        [DispId(2)]
        string UserName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        void _VtblGap3_1();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void Open([MarshalAs(UnmanagedType.BStr)] string Name);

        [DispId(5)]
        Elements Elements { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        void _VtblGap4_3();
        
        [DispId(8)]
        Selection Selection { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        
        void _VtblGap5_2();
        
        [DispId(11)]
        string BaseName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr)] [param: In] set; }
        
        /// <summary>
        /// The X and Y coordinates are doubles, so they are given in map coordinates, not screen
        /// pixels. The element id comes back as an int.
        /// </summary>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int ElemIDByXY(double X, double Y);
        
        void _VtblGap6_4();

        [DispId(16)]
        ElementKeys ElementKeys { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        ElementKeys NetWorkRecalc();
        
        void _VtblGap7_1();
        
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int DeleteElement([In] int ElemID);
        
        void _VtblGap8_1();
        /// <summary>
        /// This bool has no MarshalAs attribute. On a COM interface the default marshalling of bool
        /// is still VARIANT_BOOL.
        /// </summary>
        [DispId(21)]
        bool Active { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(21)] [param: In] set; }
        
        void _VtblGap9_11();
        
        [DispId(31)]
        bool Visible { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(31)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(31)] [param: In] set; }
        
        void _VtblGap10_14();

        /// <summary>
        /// AddText, AddContour and AddSimpleSymbol each return an int, as DeleteElement and
        /// ElemIDByXY also do. Treat the int as an element identifier only where the calling code
        /// already does.
        /// </summary>
        [DispId(42)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int AddText([In] double X, [In] double Y, [In] [MarshalAs(UnmanagedType.BStr)] string text, [In] [MarshalAs(UnmanagedType.Interface)] ElemStyle Style);
        
        [DispId(43)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int AddContour([In] [MarshalAs(UnmanagedType.Interface)] Contour Region, [In] [MarshalAs(UnmanagedType.Interface)] ElemStyle Style, [In] int ElemType, [In] int ElemMode);

        void _VtblGap11_3();
        [DispId(47)]
        bool InMemory { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(47)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(47)] [param: In] set; }
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(48)]
        int AddSimpleSymbol([In] double X, [In] double Y, [In] double Angle, [In] int SymbolID, [In] int SymbolSize, [In] int Scalable);
        
        void _VtblGap12_4();

        [DispId(53)]
        Symbols Symbols { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        void _VtblGap13_14();
        
        /// <summary>
        /// The result is marshalled as an interface pointer. The same type can be passed back to
        /// AddEnumElement.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(67)]
        IZEnumElements EnumElements();

        void _VtblGap14_31();
        /// <summary>
        /// Elems is sent as a VARIANT, so the caller may pass any value that the marshaller can
        /// turn into one.
        /// </summary>
        [DispId(94)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetElemStyle([In] [MarshalAs(UnmanagedType.Struct)] object Elems, [In] [MarshalAs(UnmanagedType.Interface)] ElemStyle Style, [In] eElemGraphType GraphType);

        void _VtblGap15_4();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(99)]
        int AddElementEx([In] [MarshalAs(UnmanagedType.Interface)] Element Elem, [In] int ElemID, [In] int flags);
        
        [DispId(100)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int AddEnumElement([In] [MarshalAs(UnmanagedType.Interface)] IZEnumElements Elems, [In] int ElemID, [In] int flags);
        
        /// <summary>
        /// This method and FinishSequentialWriteMode sit in adjacent slots, DispIds 101 and 102,
        /// and both return VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(101)]
        bool StartSequentialWriteMode();
        
        [DispId(102)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool FinishSequentialWriteMode();

        void _VtblGap16_16();

        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(119)]
        CRS GetCRS();
        
        /// <summary>
        /// SetCRS takes the same interface type that GetCRS returns, so one layer's CRS can be read
        /// and then assigned to another layer.
        /// </summary>
        [DispId(120)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int SetCRS([In] [MarshalAs(UnmanagedType.Interface)] CRS inCRS);
    }

    /// <summary>
    /// Converts between view and map coordinates and exposes the scale. Only the slots reached by
    /// the declared members line up, so any new member must go in its exact vtable position.
    /// </summary>
    [ComImport]
    [Guid("1250702C-0B01-11D2-B55D-444553540000")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeIdentifier()]
    public interface IMapView 
    {
        void _VtblGap1_6();

        /// <summary>
        /// Both accessors repeat DispId 5 so that late-bound gets and sets reach the same property.
        /// </summary>
        [DispId(5)]
        double MapScale { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(5)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(5)] set; }
        
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        double GetRealX([In] int ViewY);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        double GetRealY([In] int ViewX);

        void _VtblGap2_7();
        
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ZRectangle GetBoundsRectangle();

        void _VtblGap3_18();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(27)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CRS GetCRS();

        void _VtblGap4_2();
        
        /// <summary>
        /// Both coordinates come back through out parameters marshalled as 8-byte doubles (R8). The
        /// int return is marshalled as I4.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(30)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetRealXY([In] int ScreenX, [In] int ScreenY, [MarshalAs(UnmanagedType.R8)] out double X, [MarshalAs(UnmanagedType.R8)] out double Y);
    }

    
    #endregion
}
