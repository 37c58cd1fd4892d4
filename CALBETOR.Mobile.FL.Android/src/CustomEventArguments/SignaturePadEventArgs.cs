/*
 * Carries a captured signature both as encoded bytes and as strokes, where each stroke is an array
 * of points.
 */
using System;
using System.Drawing;

namespace CALBETOR.Mobile.FL.Android.CustomEventArguments
{
    public class SignaturePadEventArgs : EventArgs
    {
        public byte[] SignatureByteArray { get; set; }
        public PointF[][] SignatureStrokes { get; set; }

        public SignaturePadEventArgs(byte[] byteArray, PointF[][] strokes)
        {
            SignatureByteArray = byteArray;
            SignatureStrokes = strokes;
        }
    }
}
