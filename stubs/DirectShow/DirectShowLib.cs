// Stand-in for DirectShowLib (the .NET wrapper of Windows DirectShow) and a camera: neither can be
// had here. One capture device is listed; a filter graph builds, runs and stops, keeps its video
// window's message drain, and shows nothing. The COM classes are plain classes.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DirectShowLib
{
    public enum OABool
    {
        False = 0,
        True = -1
    }

    public enum WindowStyle
    {
        Child = 0x40000000
    }

    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public static class PinCategory
    {
        public static readonly Guid Preview = new Guid("fb6c4282-0353-11d1-905f-0000c0cc16ba");
    }

    public static class MediaType
    {
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00AA00389B71");
    }

    public class DsGuid
    {
        private readonly Guid guid;

        public DsGuid(Guid guid)
        {
            this.guid = guid;
        }

        public static implicit operator DsGuid(Guid guid)
        {
            return new DsGuid(guid);
        }

        public static implicit operator Guid(DsGuid dsGuid)
        {
            return dsGuid.guid;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DsCAUUID
    {
        public int cElems;
        public IntPtr pElems;
    }

    public static class DsError
    {
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0)
            {
                Marshal.ThrowExceptionForHR(hr);
            }
        }
    }

    /// <summary>A video capture device. There is one camera, and it has no COM moniker (Mon is null).</summary>
    public class DsDevice
    {
        private DsDevice(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public IMoniker Mon
        {
            get { return null; }
        }

        public static DsDevice[] GetDevicesOfCat(Guid category)
        {
            if (category == FilterCategory.VideoInputDevice)
            {
                return new DsDevice[] { new DsDevice("Camera") };
            }
            return new DsDevice[0];
        }
    }

    public interface IBaseFilter
    {
    }

    public interface IAMStreamConfig
    {
    }

    public interface ISpecifyPropertyPages
    {
        int GetPages(out DsCAUUID pPages);
    }

    public interface IGraphBuilder
    {
    }

    public interface IFilterGraph2 : IGraphBuilder
    {
        int AddSourceFilterForMoniker(IMoniker pMoniker, IBindCtx pCtx, string lpcwstrFilterName, out IBaseFilter ppFilter);
    }

    public interface ICaptureGraphBuilder2
    {
        int SetFiltergraph(IGraphBuilder pfg);
        int RenderStream(DsGuid PinCategory, DsGuid MediaType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer);
        int FindInterface(DsGuid pCategory, DsGuid pType, IBaseFilter pf, Guid riid, out object ppint);
    }

    public interface IMediaControl
    {
        int Run();
        int Stop();
    }

    public interface IMediaEventEx
    {
        int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData);
    }

    public interface IVideoWindow
    {
        int put_Caption(string caption);
        int put_WindowStyle(WindowStyle windowStyle);
        int put_AutoShow(OABool autoShow);
        int put_Visible(OABool visible);
        int put_Owner(IntPtr owner);
        int put_MessageDrain(IntPtr drain);
        int get_MessageDrain(out IntPtr drain);
        int put_FullScreenMode(OABool fullScreenMode);
        int SetWindowPosition(int left, int top, int width, int height);
    }

    /// <summary>The camera's source filter in a graph.</summary>
    internal class CaptureFilter : IBaseFilter
    {
        public readonly string Name;

        public CaptureFilter(string name)
        {
            Name = name;
        }
    }

    /// <summary>A filter graph with its video window, media control and event source in one object.</summary>
    public class FilterGraph : IFilterGraph2, IVideoWindow, IMediaControl, IMediaEventEx
    {
        internal CaptureFilter Source;
        private IntPtr messageDrain;

        public int AddSourceFilterForMoniker(IMoniker pMoniker, IBindCtx pCtx, string lpcwstrFilterName, out IBaseFilter ppFilter)
        {
            Source = new CaptureFilter(lpcwstrFilterName);
            ppFilter = Source;
            return 0;
        }

        public int Run()
        {
            return 0;
        }

        public int Stop()
        {
            return 0;
        }

        /// <summary>The graph raises no events, so nothing is ever posted to the window.</summary>
        public int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData)
        {
            return 0;
        }

        // The video window shows nothing, so its caption, style, owner, size and modes are accepted
        // and have no effect.
        public int put_Caption(string caption)
        {
            return 0;
        }

        public int put_WindowStyle(WindowStyle windowStyle)
        {
            return 0;
        }

        public int put_AutoShow(OABool autoShow)
        {
            return 0;
        }

        public int put_Visible(OABool visible)
        {
            return 0;
        }

        public int put_Owner(IntPtr owner)
        {
            return 0;
        }

        public int put_MessageDrain(IntPtr drain)
        {
            messageDrain = drain;
            return 0;
        }

        public int get_MessageDrain(out IntPtr drain)
        {
            drain = messageDrain;
            return 0;
        }

        public int put_FullScreenMode(OABool fullScreenMode)
        {
            return 0;
        }

        public int SetWindowPosition(int left, int top, int width, int height)
        {
            return 0;
        }
    }

    public class CaptureGraphBuilder2 : ICaptureGraphBuilder2
    {
        private const int E_UNEXPECTED = unchecked((int)0x8000FFFF);
        private const int E_NOINTERFACE = unchecked((int)0x80004002);
        private const int E_INVALIDARG = unchecked((int)0x80070057);

        private FilterGraph graph;

        public int SetFiltergraph(IGraphBuilder pfg)
        {
            graph = pfg as FilterGraph;
            return graph == null ? E_INVALIDARG : 0;
        }

        /// <summary>Connects the camera's preview pin to a video renderer in the graph.</summary>
        public int RenderStream(DsGuid PinCategory, DsGuid MediaType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer)
        {
            if (graph == null || pSource == null || pSource != graph.Source)
            {
                return E_UNEXPECTED;
            }
            return 0;
        }

        /// <summary>The camera's pins offer no configuration interface.</summary>
        public int FindInterface(DsGuid pCategory, DsGuid pType, IBaseFilter pf, Guid riid, out object ppint)
        {
            ppint = null;
            return E_NOINTERFACE;
        }
    }
}
