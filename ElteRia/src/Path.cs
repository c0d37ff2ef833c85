using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace ElteRia
{
    public class Path
    {
        private List<List<XMLKeyFrame>> pathList;

        // path index of list of paths
        private int pathListIndex;

        //path index of active path
        private double pathIndex;

        //XMLKeyFrame currently being played
        public XMLKeyFrame ActiveKeyFrame
        {
            // pathIndex counts milliseconds and may be fractional. The cast truncates it to the
            // step being shown.
            get { if ((pathList.Count > 0) && (pathList[pathListIndex].Count > 0)) return pathList[pathListIndex][(int)pathIndex]; return null; }
        }

        //index of current play path
        public int PathListIndex
        {
            get { return pathListIndex; }
            set { pathListIndex = value; }
        }

        //index of the currently played position
        public double PathIndex
        {
            get { return pathIndex; }
            set { pathIndex = value; }
        }

        //Path Instructions
        public List<List<XMLKeyFrame>> PathList
        {
            get { return pathList; }
            set { pathList = value; }
        }

        public Path()
        {
            pathList = new List<List<XMLKeyFrame>>();

            pathIndex = 0;
            pathListIndex = 0;
        }

        /// <summary>
        /// Takes a set of keyframes and adds "steps" between the values.  Use "line" for a simple line.  Use "cubic" for a spline
        /// </summary>
        public List<XMLKeyFrame> BuildPath(List<XMLKeyFrame> KeyFrames, int PathSteps, InterpolationType type)
        {
            List<XMLKeyFrame> path = new List<XMLKeyFrame>();

            //build a simple line between the key frame values as the path
            if (type == InterpolationType.Line)
            {
                // Each segment yields PathSteps frames with n / (PathSteps - 1) running from 0 to
                // 1 inclusive. PathSteps must be at least 2. A segment's last frame repeats the
                // next segment's first. Fewer than two keyframes give an empty path.
                for (int i = 0; i < KeyFrames.Count - 1; i++)
                    for (int n = 0; n < PathSteps; n++)
                    {
                        Vector3 dirPos = KeyFrames[i + 1].Position - KeyFrames[i].Position;
                        // With PathSteps 5 the fractions are 0, 0.25, 0.5, 0.75 and 1.
                        dirPos = Vector3.Multiply(dirPos, (float)n / (PathSteps - 1));
                        Vector3 pos = KeyFrames[i].Position + dirPos;

                        Vector3 dirLook = KeyFrames[i + 1].Look - KeyFrames[i].Look;
                        dirLook = Vector3.Multiply(dirLook, (float)n / (PathSteps - 1));
                        Vector3 look = KeyFrames[i].Look + dirLook;

                        Vector3 dirUp = KeyFrames[i + 1].Up - KeyFrames[i].Up;
                        dirUp = Vector3.Multiply(dirUp, (float)n / (PathSteps - 1));
                        Vector3 up = KeyFrames[i].Up + dirUp;

                        // The interpolated vectors are not normalized. The frame is rebuilt from
                        // look, so the stored Up is perpendicular to look even when the blended up
                        // is not.
                        Vector3 right = Vector3.Cross(up, look);
                        Vector3 upOrtho = Vector3.Cross(look, right * -1);

                        XMLKeyFrame keyframe = new XMLKeyFrame();
                        keyframe.Look = look;
                        keyframe.Position = pos;
                        keyframe.Up = upOrtho;
                        keyframe.Right = right;

                        //keyframe
                        path.Add(keyframe);
                    }
            }
            //it is produce a smooth spline
            else if (type == InterpolationType.Cubic)
            {
                Vector3[] lookPts = new Vector3[KeyFrames.Count];
                Vector3[] posPts = new Vector3[KeyFrames.Count];
                Vector3[] upPts = new Vector3[KeyFrames.Count];

                for (int i = 0; i < KeyFrames.Count; i++)
                {
                    lookPts[i] = KeyFrames[i].Look;
                    posPts[i] = KeyFrames[i].Position;
                    upPts[i] = KeyFrames[i].Up;
                }

                // n is the number of segments. The spline reads v[1] and v[n - 1], so at least two
                // keyframes are needed.
                Cubic[] posCubics = calculateCubicSpline(KeyFrames.Count - 1, posPts);
                Cubic[] lookCubics = calculateCubicSpline(KeyFrames.Count - 1, lookPts);
                Cubic[] upCubics = calculateCubicSpline(KeyFrames.Count - 1, upPts);

                for (int i = 0; i < KeyFrames.Count - 1; i++)
                    for (int n = 0; n < PathSteps; n++)
                    {
                        // Each segment's cubic is evaluated over 0 to 1, ending exactly on the
                        // next keyframe.
                        float s = (float)n / (PathSteps - 1);
                        Vector3 pos = posCubics[i].GetPointOnSpline(s);
                        Vector3 up = upCubics[i].GetPointOnSpline(s);
                        Vector3 look = lookCubics[i].GetPointOnSpline(s);

                        Vector3 rightDir = Vector3.Cross(look, up);
                        Vector3 upDir = Vector3.Cross(rightDir * -1, look);

                        //keyframe
                        XMLKeyFrame keyframe = new XMLKeyFrame();
                        keyframe.Look = look;
                        keyframe.Position = pos;
                        keyframe.Up = upDir;
                        keyframe.Right = rightDir;

                        path.Add(keyframe);
                    }
            }

            return path;
        }

        //this function needs to be called every pass of the game loop to update camera position when playing path
        public void Update(PathState state, GameTime gameTime)
        {
            if ((pathList.Count > 0) && (pathList[pathListIndex].Count > 0))
            {
                if (state == PathState.Play)
                {
                    // One path step is one millisecond because LoadPipeline sizes segments in
                    // milliseconds. The clamp holds playback on the last frame so ActiveKeyFrame
                    // stays in range.
                    pathIndex += gameTime.ElapsedGameTime.TotalMilliseconds;
                    pathIndex = Math.Min(pathIndex, pathList[pathListIndex].Count - 1);
                    
                }
                else if (state == PathState.Rewind)
                {
                    pathIndex -= gameTime.ElapsedGameTime.TotalMilliseconds;
                    // Rewind stops on the first frame.
                    pathIndex = Math.Max(pathIndex, 0.0);
                }
            }
        }

        public void LoadPipeline(List<XMLKeyFrameSequence> XMLKeyFrameSequences, float BeatsPerMinute)
        {
            pathIndex = 0;
            pathListIndex = 0;

            pathList.Clear();

            foreach (XMLKeyFrameSequence ks in XMLKeyFrameSequences)
            {
                float numBeats = ks.EndBeat - ks.StartBeat;
                // Beats per keyframe segment; needs at least two keyframes. For example, beats 0
                // to 16 with 5 keyframes give 4 beats per segment. At 120 BPM that is 500 ms per
                // beat, so 2000 steps per segment.
                float beatsPer = numBeats / (ks.XMLKeyFrameList.Count - 1);

                //convert BeatsPerMinute into MillisecondsPerBeat and multiply with BeatsPerKeyFrame
                float milliseconds = 60.0f / BeatsPerMinute * 1000.0f;
                float length = beatsPer * milliseconds;
                //build path
                pathList.Add(BuildPath(ks.XMLKeyFrameList, (int)length, InterpolationType.Cubic));
            }
        }

        public void PlayKeyFrameSequence(int Index)
        {
            // Playback of the chosen path restarts at its first frame.
            pathIndex = 0;
            pathListIndex = Index;
        }

        /// <summary>
        /// Calculates Cubic Spline Path as a list of cubics that can be used to build a list of path points
        /// </summary>
        private Cubic[] calculateCubicSpline(int n, Vector3[] v)
        {
            // Solves the tridiagonal system below by forward elimination into gamma and delta,
            // then back substitution into D. Every axis shares the same matrix, so Vector3
            // operations solve X, Y and Z at once.
            Vector3[] gamma = new Vector3[n + 1];
            Vector3[] delta = new Vector3[n + 1];
            Vector3[] D = new Vector3[n + 1];
            Cubic[] rtn = new Cubic[n];
            /*
             * We need to solve the equation
             * taken from: http://mathworld.wolfram.com/CubicSpline.html
             * [2 1       ] [D[0]]   [3(v[1] - v[0])  ]
             * |1 4 1     | |D[1]|   |3(v[2] - v[0])  |
             * |  1 4 1   | | .  | = |      .         |
             * |    ..... | | .  |   |      .         |
             * |     1 4 1| | .  |   |3(v[n] - v[n-2])|
             * [       1 2] [D[n]]   [3(v[n] - v[n-1])]
             *
             * by converting the matrix to upper triangular.
             * The D[i] are the derivatives at the control points.
             */

            //this builds the coefficients of the left matrix
            gamma[0] = Vector3.Zero;
            // The first row [2 1] divided by its pivot 2.
            gamma[0].X = 0.5f; gamma[0].Y = 0.5f; gamma[0].Z = 0.5f;

            for (int i = 1; i < n; i++)
                gamma[i] = (Vector3.One) / (4 * Vector3.One - gamma[i - 1]);
            // The last row has 2 on the diagonal.
            gamma[n] = (Vector3.One) / (2 * Vector3.One - gamma[n - 1]);

            // The right-hand side is eliminated the same way and divided by each pivot.
            delta[0] = 3 * (v[1] - v[0]) * gamma[0];
            for (int i = 1; i < n; i++)
                delta[i] = (3 * (v[i + 1] - v[i - 1]) - delta[i - 1]) * gamma[i];
            delta[n] = (3 * (v[n] - v[n - 1]) - delta[n - 1]) * gamma[n];

            D[n] = delta[n];
            // Back substitution from the last derivative upward.
            for (int i = n - 1; i >= 0; i--)
                D[i] = delta[i] - gamma[i] * D[i + 1];

            /* now compute the coefficients of the cubics */
            for (int i = 0; i < n; i++)
                rtn[i] = new Cubic(v[i], D[i], 3 * (v[i + 1] - v[i]) - 2 * D[i] - D[i + 1], 2 * (v[i] - v[i + 1]) + D[i] + D[i + 1]);

            return rtn;
        }

        /// <summary>
        /// This is used while calculating cubic spline path.  For more information go here:  http://en.wikipedia.org/wiki/Cubic_Hermite_spline
        /// </summary>
        internal class Cubic
        {
            Vector3 a, b, c, d;         /* a + b*s + c*s^2 + d*s^3 */

            /// <summary>
            /// Constructs a cubic using terms.
            /// </summary>
            public Cubic(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
            {
                this.a = a;
                this.b = b;
                this.c = c;
                this.d = d;
            }

            /// <summary>
            /// evaluate cubic
            /// </summary>
            /// <param name="s">value from 0 to 1 along the cubic</param>
            public Vector3 GetPointOnSpline(float s)
            {
                // Horner's form of a + b*s + c*s^2 + d*s^3.
                return (((d * s) + c) * s + b) * s + a;
            }
        }
    }
}
