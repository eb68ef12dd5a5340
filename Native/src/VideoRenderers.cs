/// <summary>
/// Concrete renderers for EVR, VMR9, custom VMR9, VMR7, overlay and madVR, each built by the base
/// factories from the graph builder. Each one has its own private static autoAspectRatio, set to
/// true and never assigned here. So where ToggleAspectRatio is overridden it requests "Fill". Where
/// UpdateVideoWindowPosition is overridden, the base positioning is always followed by
/// CorrectVideoAspectRatio with the ratio stored by StoreAspect. PostRun in every class sleeps the
/// calling thread briefly and then repositions the video window. The classes differ mainly in clear
/// color and in which base behaviours madVR replaces with no-ops.
/// </summary>
internal class VideoRendererEVR : Native.VideoRenderer
{
    private bool videoHidden;

    private static bool autoAspectRatio = true;

    public unsafe VideoRendererEVR(IGraphBuilder* pGB) : base(pGB)
    {
    }

    public override void ToggleAspectRatio()
    {
        if (autoAspectRatio)
        {
            SetAspectRatio("Fill");
        }
        else
        {
            SetAspectRatio("Auto");
        }
    }

    public override void PostRun()
    {
        // Blocks the calling thread for 150 ms, 50 ms longer than the other renderers, before
        // repositioning.
        Module1.Sleep(150);
        UpdateVideoWindowPosition();
    }
}

internal class VideoRendererVMR9 : Native.VideoRenderer
{
    private static bool autoAspectRatio = true;

    public unsafe VideoRendererVMR9(IGraphBuilder* pGB) : base(pGB)
    {
    }

    public override uint GetClearColor()
    {
        // Through the base ShowOSD this becomes the opaque key color (255, 0, 0, 1).
        return 0xFF000001u;
    }

    public override void ToggleAspectRatio()
    {
        if (autoAspectRatio)
        {
            SetAspectRatio("Fill");
        }
        else
        {
            SetAspectRatio("Auto");
        }
    }

    public override void PostRun()
    {
        Module1.Sleep(100);
        UpdateVideoWindowPosition();
    }
}

internal class VideoRendererVMR9Custom : Native.VideoRenderer
{
    private static bool autoAspectRatio = true;

    public unsafe VideoRendererVMR9Custom(IGraphBuilder* pGB) : base(pGB)
    {
    }

    public override void UpdateVideoWindowPosition()
    {
        base.UpdateVideoWindowPosition();
        if (autoAspectRatio)
        {
            // The correction only has an effect in "Auto" mode, because the base method returns
            // early for any other mode.
            CorrectVideoAspectRatio(aspectX, aspectY);
        }
    }

    public override uint GetClearColor()
    {
        // The alpha byte here is zero, but ShowOSD forces 255, so the OSD key is still (255, 0, 0,
        // 1).
        return 1u;
    }

    public override void ToggleAspectRatio()
    {
        if (autoAspectRatio)
        {
            SetAspectRatio("Fill");
        }
        else
        {
            SetAspectRatio("Auto");
        }
    }

    public override void PostRun()
    {
        Module1.Sleep(100);
        UpdateVideoWindowPosition();
    }
}

internal class VideoRendererVMR7 : Native.VideoRenderer
{
    private static bool autoAspectRatio = true;

    public unsafe VideoRendererVMR7(IGraphBuilder* pGB) : base(pGB)
    {
    }

    public override void UpdateVideoWindowPosition()
    {
        base.UpdateVideoWindowPosition();
        if (autoAspectRatio)
        {
            CorrectVideoAspectRatio(aspectX, aspectY);
        }
    }

    public override uint GetClearColor()
    {
        return 0xFF000001u;
    }

    public override void ToggleAspectRatio()
    {
        if (autoAspectRatio)
        {
            SetAspectRatio("Fill");
        }
        else
        {
            SetAspectRatio("Auto");
        }
    }

    public override void PostRun()
    {
        Module1.Sleep(100);
        UpdateVideoWindowPosition();
    }
}

internal class VideoRendererOverlay : Native.VideoRenderer
{
    private unsafe IOvMgr* overlayManager;
    private int lVideoWidth;
    private int lVideoHeight;

    private static bool autoAspectRatio = true;

    public unsafe VideoRendererOverlay(IGraphBuilder* pGB) : base(pGB)
    {
    }

    /// <summary>
    /// Returns the same stored mode as the base. This class does not override ToggleAspectRatio, so
    /// the empty base version applies.
    /// </summary>
    public override string GetAspectRatioName()
    {
        return aspectRatioMode;
    }

    public override void UpdateVideoWindowPosition()
    {
        base.UpdateVideoWindowPosition();
        if (autoAspectRatio)
        {
            CorrectVideoAspectRatio(aspectX, aspectY);
        }
    }

    public override void PostRun()
    {
        Module1.Sleep(100);
        UpdateVideoWindowPosition();
    }
}

internal class VideoRendererMadVR : Native.VideoRenderer
{
    private static bool autoAspectRatio = true;

    public unsafe VideoRendererMadVR(IGraphBuilder* pGB) : base(pGB)
    {
    }

    public override void UpdateVideoWindowPosition()
    {
        base.UpdateVideoWindowPosition();
        if (autoAspectRatio)
        {
            CorrectVideoAspectRatio(aspectX, aspectY);
        }
    }

    /// <summary>
    /// Empty, so an OSD shown through the base ShowOSD is not cleared by this call.
    /// </summary>
    public override void HideOSD()
    {
    }

    public override uint GetClearColor()
    {
        return 0xFF000001u;
    }

    public override void ToggleAspectRatio()
    {
        if (autoAspectRatio)
        {
            SetAspectRatio("Fill");
        }
        else
        {
            SetAspectRatio("Auto");
        }
    }

    /// <summary>
    /// Empty, so the mode is neither stored nor applied; ToggleAspectRatio and aspect changes
    /// therefore leave madVR unchanged.
    /// </summary>
    public override void SetAspectRatio(string aspectRatioName)
    {
    }

    public override void PostRun()
    {
        Module1.Sleep(100);
        UpdateVideoWindowPosition();
    }

    /// <summary>
    /// Empty, so the correction that UpdateVideoWindowPosition calls after base positioning does
    /// nothing for madVR.
    /// </summary>
    public override void CorrectVideoAspectRatio(int sourceRatioX, int sourceRatioY)
    {
    }

    public override unsafe void CaptureFrame(char* pszFilename)
    {
    }

    public override void Stop()
    {
        base.Stop();
    }
}
