/*
 * Declares managed views of four Windows Shell COM interfaces: shell folders, the shell allocator,
 * and folder-filter hooks. Each interface is IUnknown-based and tagged with its IID. Every method
 * keeps PreserveSig, so the raw return value reaches the caller instead of an HRESULT being turned
 * into an exception, and callers must check the codes themselves. Members are listed in native
 * vtable order, so reordering or removing one makes every later call land on the wrong slot.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ShellLib
{
    [ComImport, Guid("000214E6-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IShellFolder
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ParseDisplayName(
            [In] IntPtr hwnd,
            [In] IntPtr pbc,
            [In, MarshalAs(UnmanagedType.LPWStr)] String pszDisplayName,
            [In, Out] ref uint pchEaten,
            [Out] out IntPtr ppidl,
            [In, Out] ref uint pdwAttributes);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EnumObjects(
            [In] IntPtr hwnd,
            [In] int grfFlags,
            [Out] out IntPtr ppenumIDList);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int BindToObject(
            [In] IntPtr pidl,
            [In] IntPtr pbc,
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid,  // REFIID
            [Out] out IntPtr ppv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int BindToStorage(
            [In] IntPtr pidl,
            [In] IntPtr pbc,
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid,
            [Out] out IntPtr ppv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CompareIDs(
            [In] Int32 lParam,
            [In] IntPtr pidl1,
            [In] IntPtr pidl2);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CreateViewObject(
            [In] IntPtr hwndOwner,
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid,
            [Out] out IntPtr ppv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetAttributesOf(
            [In] uint cidl,
            [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] IntPtr[] apidl,
            [In, Out] ref uint rgfInOut);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetUIObjectOf(
            [In] IntPtr hwndOwner,
            [In] uint cidl,
            [In] IntPtr[] apidl,
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid,
            [In, Out] ref uint rgfReserved,
            [Out] out IntPtr ppv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDisplayNameOf(
            [In] IntPtr pidl,
            uint uFlags,
            out ShellApi.STRRET pName);


        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetNameOf(
            [In] IntPtr hwnd,
            [In] IntPtr pidl,
            [In, MarshalAs(UnmanagedType.LPWStr)] String pszName,
            [In] uint uFlags,
            [Out] out IntPtr ppidlOut);
    }

    [ComImport, Guid("00000002-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMalloc
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        IntPtr Alloc(
            [In] uint cb);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        IntPtr Realloc(
            [In] IntPtr pv,
            [In] uint cb);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Free(
            [In] IntPtr pv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetSize(
            [In] IntPtr pv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        Int16 DidAlloc(
            [In] IntPtr pv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        void HeapMinimize();
    }

    [ComImport, Guid("9CC22886-DC8E-11d2-B1D0-00C04F8EEB3E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFolderFilter
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ShouldShow(
            [In, MarshalAs(UnmanagedType.Interface)] Object psf,
            [In] IntPtr pidlFolder,
            [In] IntPtr pidlItem);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetEnumFlags(
            [In, MarshalAs(UnmanagedType.Interface)] Object psf,
            [In] IntPtr pidlFolder,
            [In] IntPtr phwnd,
            [Out] out uint pgrfFlags);
    }

    [ComImport, Guid("C0A651F5-B48B-11d2-B5ED-006097C686F6"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFolderFilterSite
    {
        /// <summary>
        /// PreserveSig here has the same effect as the MethodImpl form used elsewhere.
        /// </summary>
        [PreserveSig]
        int SetFilter(
            [MarshalAs(UnmanagedType.Interface)] Object punk);
    }
}
