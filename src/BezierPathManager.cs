/*
 * Loads named cubic Bezier curves once from a text resource into a static dictionary, which
 * GetCurve and GetClosestCurve fill on first use and then share. Each BezierPath samples itself at
 * construction into points and cumulative chord lengths; later queries work only on those samples,
 * turning a distance fraction t into a curve parameter or a point into its nearest t.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Named flight curves for the flying creatures (and the camera dolly). The curves are read once
/// from Resources/Data/BezierPaths.txt: one curve a line, "name open|closed x,y,z x,y,z ...".
/// </summary>
public class BezierPathManager
{
    private const string kCurveDataPath = "Data/BezierPaths";

    /// <summary>
    /// Null until the first lookup; after that it holds a dictionary, empty if the resource is
    /// missing, and is never reloaded.
    /// </summary>
    private static Dictionary<string, BezierPath> mCurves = null;

    /// <summary>
    /// A chain of cubic Bezier segments. Control points 0..3 are the first segment, 3..6 the next,
    /// and so on; a closed curve's last segment runs from its last three points back to point 0.
    /// t runs 0..1 along the curve by distance, so a constant rate of t is a constant speed.
    /// </summary>
    public class BezierPath
    {
        /// <summary>
        /// Each segment is split into 32 chords, so the summed chord lengths stand in for arc
        /// length.
        /// </summary>
        private const int kSamplesPerSegment = 32;

        public List<Vector3> mControlPoints;
        public float mLength;
        public bool mIsCircle;

        private int mSegmentCount;
        private Vector3[] mSamplePoints;
        private float[] mSampleLengths;    // distance along the curve at each sample

        public BezierPath(List<Vector3> control_points, bool should_close)
        {
            mControlPoints = control_points;
            mIsCircle = should_close;
            // Example: 7 open points give (7-1)/3 = 2 segments; 6 closed points also give 6/3 = 2,
            // the second being 3,4,5 and then point 0 again.
            mSegmentCount = should_close ? (control_points.Count / 3) : ((control_points.Count - 1) / 3);

            // One more sample than chords so both ends are included: 2 segments give 65 samples at
            // params 0, 1/32, ... 2.
            int sample_count = (mSegmentCount * kSamplesPerSegment) + 1;
            mSamplePoints = new Vector3[sample_count];
            mSampleLengths = new float[sample_count];
            mLength = 0f;
            for (int i = 0; i < sample_count; i++)
            {
                mSamplePoints[i] = GetPoint((float)i / kSamplesPerSegment, false);
                if (i > 0)
                {
                    mLength += (mSamplePoints[i] - mSamplePoints[i - 1]).magnitude;
                }
                mSampleLengths[i] = mLength;
            }
        }

        public void GetPositionDirection(float t, out Vector3 position, out Vector3 direction)
        {
            // t outside 0..1 is clamped, so the result stays on the curve.
            float distance = Mathf.Clamp01(t) * mLength;

            // Find the samples either side of the distance, then the curve parameter between them.
            int lo = 0;
            int hi = mSampleLengths.Length - 1;
            // Binary search keeps mSampleLengths[lo] <= distance, ending with hi = lo + 1.
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (mSampleLengths[mid] <= distance)
                    lo = mid;
                else
                    hi = mid;
            }
            float span = mSampleLengths[hi] - mSampleLengths[lo];
            // Zero-length chords (repeated samples) would divide by zero, so they map to the lower
            // sample.
            float frac = (span > 0f) ? Mathf.Clamp01((distance - mSampleLengths[lo]) / span) : 0f;
            // Example: length 100, t 0.5 gives distance 50; with samples 40 and 41 at 49 and 51.5,
            // frac is 0.4 and param 40.4/32 = 1.2625, segment 1 at u 0.2625.
            float param = (lo + frac) / kSamplesPerSegment;

            position = GetPoint(param, false);
            direction = GetPoint(param, true).normalized;
            // A control point sitting on its end point leaves no tangent there: use the chord.
            if (direction == Vector3.zero)
            {
                direction = (mSamplePoints[hi] - mSamplePoints[lo]).normalized;
            }
        }

        public float GetClosestTPosition(Vector3 position)
        {
            float sqr_distance;
            return GetClosestTPosition(position, out sqr_distance);
        }

        internal float GetClosestTPosition(Vector3 position, out float sqr_distance)
        {
            float best_t = 0f;
            sqr_distance = float.MaxValue;
            // Each chord is tested by projecting the point onto it and clamping to its ends.
            for (int i = 0; i + 1 < mSamplePoints.Length; i++)
            {
                Vector3 from = mSamplePoints[i];
                Vector3 chord = mSamplePoints[i + 1] - from;
                float chord_sqr = chord.sqrMagnitude;
                float frac = (chord_sqr > 0f) ? Mathf.Clamp01(Vector3.Dot(position - from, chord) / chord_sqr) : 0f;
                float sqr = (from + (chord * frac) - position).sqrMagnitude;
                if (sqr < sqr_distance)
                {
                    sqr_distance = sqr;
                    // The result is the distance along the curve at the projected point, over the
                    // total length, so it matches the t GetPositionDirection takes.
                    best_t = (mLength > 0f) ? (mSampleLengths[i] + ((mSampleLengths[i + 1] - mSampleLengths[i]) * frac)) / mLength : 0f;
                }
            }
            return best_t;
        }

        // param runs 0..mSegmentCount: the segment index plus the position within it.
        private Vector3 GetPoint(float param, bool derivative)
        {
            // Clamping lets param equal mSegmentCount, which lands on u = 1 of the last segment
            // instead of a segment past the end.
            int segment = Mathf.Min((int)param, mSegmentCount - 1);
            float u = param - segment;
            int count = mControlPoints.Count;
            // The modulo only wraps on a closed curve, where the last segment's fourth point is
            // index 0.
            Vector3 p0 = mControlPoints[(segment * 3) % count];
            Vector3 p1 = mControlPoints[(segment * 3 + 1) % count];
            Vector3 p2 = mControlPoints[(segment * 3 + 2) % count];
            Vector3 p3 = mControlPoints[(segment * 3 + 3) % count];
            float v = 1f - u;
            if (derivative)
            {
                // The cubic Bezier derivative; its length is not used, as callers normalize it.
                return ((p1 - p0) * (3f * v * v)) + ((p2 - p1) * (6f * v * u)) + ((p3 - p2) * (3f * u * u));
            }
            return (p0 * (v * v * v)) + (p1 * (3f * v * v * u)) + (p2 * (3f * v * u * u)) + (p3 * (u * u * u));
        }
    }

    public static BezierPath GetCurve(string name)
    {
        LoadCurves();
        BezierPath curve;
        if (name != null && mCurves.TryGetValue(name, out curve))
        {
            return curve;
        }
        return null;
    }

    public static BezierPath GetClosestCurve(Vector3 position)
    {
        LoadCurves();
        BezierPath closest = null;
        float closest_sqr = float.MaxValue;
        foreach (BezierPath curve in mCurves.Values)
        {
            float sqr_distance;
            curve.GetClosestTPosition(position, out sqr_distance);
            // Strict comparison keeps the first curve found on a tie; with no curves the result
            // stays null.
            if (sqr_distance < closest_sqr)
            {
                closest_sqr = sqr_distance;
                closest = curve;
            }
        }
        return closest;
    }

    private static void LoadCurves()
    {
        if (mCurves != null)
        {
            return;
        }
        mCurves = new Dictionary<string, BezierPath>();
        TextAsset data = Resources.Load(kCurveDataPath) as TextAsset;
        if (data == null)
        {
            return;
        }

        foreach (string line in data.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] tokens = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // A line whose first token begins with '#' is skipped.
            if (tokens.Length == 0 || tokens[0][0] == '#')
                continue;

            List<Vector3> control_points = new List<Vector3>();
            for (int i = 2; i < tokens.Length; i++)
            {
                string[] xyz = tokens[i].Split(',');
                control_points.Add(new Vector3(float.Parse(xyz[0], CultureInfo.InvariantCulture),
                                               float.Parse(xyz[1], CultureInfo.InvariantCulture),
                                               float.Parse(xyz[2], CultureInfo.InvariantCulture)));
            }
            // Any second token other than "closed" makes an open curve, and a repeated name
            // replaces the earlier curve.
            mCurves[tokens[0]] = new BezierPath(control_points, tokens[1] == "closed");
        }
    }
}
