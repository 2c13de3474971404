/*
 * Picks the embedded picture that matches a scan head length value and loads it through
 * EmbeddedResources.LoadImage.
 */
using System.Drawing;

namespace TALTEREX
{
    class SOLRITRA_Picture
    {
        public Image GetCurrentSOLRITRAPicture(Common.ScanHeadLength ScanHead)
        {
            switch (ScanHead)
            {
                // A scan head that was not found and any value without its own case both get the
                // same no-scanner image.
                case Common.ScanHeadLength.ScanHead_NOTFOUND:
                    return EmbeddedResources.LoadImage("TALTEREX.Graphics.NoScannerFound.jpg");
                case Common.ScanHeadLength.SOLRITRA_300:
                    return EmbeddedResources.LoadImage("TALTEREX.Graphics.SOLRITRA2 300 Assy Top.jpg");
                case Common.ScanHeadLength.SOLRITRA_450:
                    return EmbeddedResources.LoadImage("TALTEREX.Graphics.SOLRITRA2 450 Assy Top.jpg");
                case Common.ScanHeadLength.SOLRITRA_600:
                    return EmbeddedResources.LoadImage("TALTEREX.Graphics.SOLRITRA2 600 Assy Top.jpg");
                // Both ARC lengths load the same back-view image.
                case Common.ScanHeadLength.SOLRITRA_ARC_24_36:
                    return EmbeddedResources.LoadImage("TALTEREX.Graphics.ARC_36_48_BackView.jpg");
                case Common.ScanHeadLength.SOLRITRA_ARC_36_48:
                    return EmbeddedResources.LoadImage("TALTEREX.Graphics.ARC_36_48_BackView.jpg");
                default:
                    return EmbeddedResources.LoadImage("TALTEREX.Graphics.NoScannerFound.jpg");
            }
        }
    }
}
