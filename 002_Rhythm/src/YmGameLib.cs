/*
 * Collects game helpers nested in a singleton: whole-degree sine and cosine tables, Bezier and
 * spline path builders, a joint solver for two planes, a stepped parabola, and screen-capture save
 * and load with binary serialization and AES encryption. The IK solvers read their trig values
 * through the singleton's shared Math field, so those tables are built once, when that field is
 * created. The curve and parabola classes follow an order of Init, then set, then build, then
 * query, and their getters read arrays that only the build step fills. Capture coroutines run on
 * Unity's main thread. They hand file reads and writes to a worker thread through a shared info
 * object and poll its finished flag before using the result.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Collections;
using UnityEngine;
using Dorbetor;

/**  ↓ グローバル変数として、当コードを使いたいときは以下のコードを使う  ↓
public class GameCtrl : MonoBehaviour {
    void Update() 
    {
        float cos = YmGameLib.GetInstance().math.Cos(90);
        float sin = YmGameLib.GetInstance().math.Sin(90);
    }
}
 *///                                                                   ↑

public class YmGameLib : Singleton<YmGameLib> {
	/// <summary>
	/// The single shared trig-table instance; the IK solvers read every sine and cosine through
	/// this field of the singleton.
	/// </summary>
	public Math math = new Math();

	//-------------------------------------------------
	//  @* 共有ライブラリ
	//-------------------------------------------------
    public class Math {
        // 1度刻み(ラジアン)配列 0->360
        const int RAD_MAX = 360;
        /// <summary>
        /// Holds one value per whole degree: SinTbl[d] is sin(d°) for d from 0 to 359, and CosTbl
        /// below follows the same layout.
        /// </summary>
        float[]   SinTbl;
        float[]   CosTbl;

        //コンストラクタ
        public Math()
        {
            // The tables are filled here, so a new Math is usable at once; calling Init again only
            // rebuilds the same values.
            Init();
        }

        //テーブル作成
        public void Init()
        {
            SinTbl = new float[RAD_MAX];
            CosTbl = new float[RAD_MAX];

            // Index i is a degree; Deg2Rad converts it because Mathf.Sin and Mathf.Cos take
            // radians.
            for (int i = 0; i < RAD_MAX; i++) {
                SinTbl[i] = Mathf.Sin(Mathf.Deg2Rad * i);
                CosTbl[i] = Mathf.Cos(Mathf.Deg2Rad * i);
            }
        }
        
        //Sin 引数：度
        public float Sin(float angle_)
        {
            // Negative angles are folded into the positive range before the uint cast: -90 % 360
            // is -90, so -90 becomes 270.
            if (0 > angle_) {
                angle_ = 360 + angle_ % 360;
            }

            // The cast drops the fraction, so 45.9 reads the 45-degree entry; the modulo then
            // wraps 360 and above, so 450 gives 90, and -360 (folded to 360) gives 0.
            uint idx = (uint)angle_;
            idx %= 360;

            return SinTbl[idx];
        }
        //Cos 引数：度
        public float Cos(float angle_)
        {
            // Uses the same folding, truncation and wrapping as Sin, but reads the cosine table.
            if (0 > angle_) {
                angle_ = 360 + angle_ % 360;
            }

            uint idx = (uint)angle_;
            idx %= 360;
            
            return CosTbl[idx];
        }
    } /* Math */


    //-------------------------------------------------
    //  @* ベジェ曲線
    //-------------------------------------------------
    public class Bze {
        /// <summary>
        /// Control polygon: cp[0] is the start, the last element is the end, and the cpNum slots
        /// between them are the inner control points that SetCp addresses.
        /// </summary>
        public Vector3[] cp;
        public Byte cpNum;
        /// <summary>
        /// Sampled curve points, filled by MakeBzePoint; the GetPoint methods read this array.
        /// </summary>
        public Vector3[] BzePt;

        // コンストラクタ
        public Bze()
        {
            
        }
        
        // 初期化
        public void Init(Byte cpNum_)
        {
            cpNum = cpNum_;
            // Two extra slots hold the start and the end, so a cpNum of 2 gives four points and a
            // cubic curve.
            cp    = new Vector3[cpNum + 2];
        }

        // ベクトルセット
        public void SetVec(Vector3 st_, Vector3 dire_, float dist_)
        {
            // The direction is normalized, so dist_ alone sets the distance from start to end.
            cp[0]              = st_;
            cp[cp.Length- 1]   = st_ + (dire_.normalized * dist_);

            // Every inner point starts at the midpoint, so the curve stays the straight segment
            // from start to end until SetCp moves them.
            for (int k = 1; k <= cp.Length - 2; k++) {
                cp[k] = st_ + (dire_.normalized * (dist_ / 2));
            }
        }
        
        //制御点セット
        public void SetCp(int idx_, Vector3 vec_)
        {
            // Indices past the inner points are ignored, so the start and end cannot be
            // overwritten through this method; idx_ 0 maps to cp[1].
            if (idx_ >= cpNum) {
                return;
            }

            cp[1 + idx_] = vec_;
        }
        
        //任意点座標算出
        public Vector3 GetCubicBezPoint(float d_)
        {
            // Evaluates the Bernstein form over all cp.Length points, so the degree is cp.Length -
            // 1 and is not fixed at three.
            Vector3 bze = Vector3.zero;

            // Parameters outside 0..1 log an error and return the zero vector instead of
            // extrapolating.
            if ((0f > d_) || (1f < d_)) {
                Debug.LogError("!! GetCubicBezPoint is need param : 0f ~ 1.0f");
                return bze;
            }

            for (int n = 0; n < cp.Length; n++) {
                Vector3 _cp = cp[n];
                float bc = 1f;

                // a, b and c stand for the binomial C(a, b) = a! / (b! c!). The loop multiplies by
                // a falling a while dividing by b and c as they fall, which keeps the running
                // value small. For four points and n = 1 the value goes 3, then 1.5 after dividing
                // by 2, then 3 again, giving C(3,1) = 3.
                int a = cp.Length - 1;
                int b = n;
                int c = a - b;

                // The loop ends only when a reaches 1; b and c are each at most a, so their
                // divisions are done by then.
                for(;;) {
                    if (a > 1) {
                        bc *= a;
                        a--;
                    }
                    else break;

                    if (b > 1) {
                        bc /= b;
                        b--;
                    }

                    if (c > 1) {
                        bc /= c;
                        c--;
                    }
                }

                // The Bernstein weight is the binomial times d^n times (1-d)^(degree-n). At d = 0
                // only n = 0 has a nonzero weight, so the result is cp[0].
                bc *= Mathf.Pow (d_, n) * Mathf.Pow (1f - d_, cp.Length - 1 - n);

                // Components are summed separately. For d in 0..1 the weights are non-negative and
                // sum to 1, so the point stays inside the hull of the control points.
                bze.x += bc * _cp.x;
                bze.y += bc * _cp.y;
                bze.z += bc * _cp.z;
            }

            return bze;
        }
        
        //ベジェ曲線ポイント作成　引数：num_ 曲線ポイント数
        public void MakeBzePoint(int num_)
        {
            // The step gives num_ evenly spaced parameters from 0 to 1: a num_ of 5 gives 0, 0.25,
            // 0.5, 0.75 and 1.
            float inc  = 1.0f / ( num_ - 1 );
            float next = 0f;

            // A new array is allocated on each call, so earlier references to BzePt keep the old
            // points.
            BzePt = new Vector3[ num_ ];

            for( int i = 0; i < num_; i++ ) {
                BzePt[ i ] = GetCubicBezPoint( next );

                next += inc;

                // Accumulated float steps can drift past 1, which GetCubicBezPoint would reject by
                // answering zero, so the parameter is clamped.
                if( next > 1.0f )
                    next = 1.0f;
            }
        }
        
        //ベジェ曲線ポイント再取得
        public void RenewBzePoint()
        {
            // Resamples into the existing array at its current length; calling it after SetCp or
            // SetVec refreshes the points without allocating.
            float inc = 1.0f / (BzePt.Length - 1);
            float next = 0f;

            for (int i = 0; i < BzePt.Length; i++) {
                BzePt[i] = GetCubicBezPoint(next);

                next += inc;

                if (next > 1.0f)
                    next = 1.0f;
            }
        }
        
        //ベジェポイント配列の値を返す
        public Vector3 GetBzePoint(int idx_)
        {
            // Only the upper bound is checked; an index past the end logs and returns zero.
            if (idx_ >= BzePt.Length) {
                Debug.LogError("!! GetBzePoint : Order Idx Array Overflow");
                return Vector3.zero;
            }

            return BzePt[idx_];
        }

        //ベジェ曲線始点ポイントの値を返す
        public Vector3 GetPointSt()
        {
            // Valid only after MakeBzePoint has filled BzePt.
            return BzePt[0];
        }

        //ベジェ曲線制御点ポイントの値を返す
        public Vector3 GetPointCp(int idx_)
        {
            if (idx_ >= cpNum) {
                Debug.LogError("!! GetCpPoint : Order Idx Array Overflow");
                return Vector3.zero;
            }

            // Returns inner control point idx_ with its height replaced by the sampled start's
            // height, so it is reported at the level where the curve begins.
            Vector3 pt = cp[1+idx_];
            pt.y       = BzePt[0].y;
            
            return pt;
        }

        //ベジェ曲線終点ポイントの値を返す
        public Vector3 GetPointEd()
        {
            return BzePt[BzePt.Length - 1];
        }
    } /* Bze */


    //-------------------------------------------------
    //  @* スプライン曲線
    //-------------------------------------------------
	public class Spline {
        /// <summary>
        /// Holds the start, cpNum inner points and the end, in the same layout as Bze.
        /// </summary>
        private Vector3[] cp;               //制御点配列
        private int cpNum;
        /// <summary>
        /// Output points in the XZ plane; every point that MakeSplineStream writes has y equal to
        /// 0.
        /// </summary>
        private Vector3[] splBuff;          //スプライン曲線ポイント
        /// <summary>
        /// The requested point count; it also fixes the length of splBuff.
        /// </summary>
        private int interpolate;            //出力点数

        // コンストラクタ
        public Spline()
        {
            
        }

        // 初期化
        public void Init(int cpNum_, int interpolate_)
        {
            cpNum        = cpNum_;
            // Two extra slots hold the start and the end, so cpNum inner points give cpNum + 1
            // segments.
            cp           = new Vector3[cpNum + 2];
            interpolate  = interpolate_;
            // The buffer is allocated here, so GetSplinePoint reads zeros rather than failing if
            // it is called before MakeSplineStream.
            splBuff      = new Vector3[interpolate];
        }

        //ベクトルセット
        public void SetVec(Vector3 st_, Vector3 dire_, float dist_)
        {
            cp[0]            = st_;
            cp[cp.Length-1]  = st_ + (dire_.normalized * dist_);
            
            // Inner points are spread evenly along the line: with four points and a dist_ of 9
            // they sit at 3 and 6 along the direction, and the end sits at 9.
            for (int k = 1; k <= cp.Length - 2; k++) {
                cp[k] = cp[k - 1] + (dire_.normalized * (dist_ / (cp.Length - 1)));
            }
        }
        
        //制御点セット
        public void SetCp(int idx_, Vector3 point_)
        {
            // idx_ 0 maps to cp[1]; indices at or past cpNum are ignored, so the end points are
            // kept.
            if (idx_ >= cpNum) {
                return;
            }

            cp[1 + idx_] = point_;
        }

        //スプライン曲線出力ポイント数の値を返す
        public int GetInterpolate()
        {
            // Reports the allocated length, which equals the interpolate value set by Init.
            return splBuff.Length;
        }

        //スプライン曲線作成
        public void MakeSplineStream()
        {
            // Nominal samples per segment, by integer division: 10 points over 3 segments gives 3.
            // It is also the divisor for the parameter step below.
            int div = interpolate / (cp.Length - 1);

            int n = cp.Length;
            float[] h = new float[n];
            float[,] w = new float[n, 3];
            Vector3[] q = new Vector3[n];
            Vector3[] f = new Vector3[n];

            for (int i = 0; i < n - 1; i++) {
                Vector3 a = cp[i];
                Vector3 b = cp[i + 1];

                // Segment length h uses only x and z, so the control points' y values never reach
                // the output; h[i] is the parameter range of segment i.
                h[i] = Mathf.Sqrt((a.x - b.x) * (a.x - b.x) + (a.z - b.z) * (a.z - b.z));
            }

            // Sets up a tridiagonal system for the first derivatives f at each point. Column 0 of
            // w is the sub-diagonal, column 1 the diagonal and column 2 the super-diagonal, and q
            // is the right side. This first row sets the start slope from the first chord.
            w[0, 0] = 0f;
            w[0, 1] = 1f;
            w[0, 2] = 0.5f;
            q[0] = new Vector3((3f / (2 * h[0])) * (cp[1].x - cp[0].x), 0, (3f / (2 * h[0])) * (cp[1].z - cp[0].z));

            // The end row ties the last slope to its neighbour and to the last chord.
            w[n - 1, 0] = 1f;
            w[n - 1, 1] = 2f;
            w[n - 1, 2] = 0f;
            q[n - 1] = new Vector3((3f / h[n - 2]) * (cp[n - 1].x - cp[n - 2].x), 0, (3f / h[n - 2]) * (cp[n - 1].z - cp[n - 2].z));

            // Interior rows are the usual equation that makes second derivatives match at point i
            // for unequal spacing. h[i] weights the left slope and h[i-1] the right. Consecutive
            // points with the same x and z make a or b zero, and the division by b*a is then not
            // finite.
            for (int i = 1; i < n - 1; i++) {
                float a = h[i - 1];
                float b = h[i];
                                                        
                w[i, 0] = b;
                w[i, 1] = 2 * (b + a);
                w[i, 2] = a;
                                
                q[i] = new Vector3((((3f * (a * a) * (cp[i + 1].x - cp[i].x)) + (3f * b * b * (cp[i].x - cp[i - 1].x))) / (b * a)), 0
                                  ,(((3f * (a * a) * (cp[i + 1].z - cp[i].z)) + (3f * b * b * (cp[i].z - cp[i - 1].z))) / (b * a)));
            }

            // Forward elimination: row i is scaled so its sub-diagonal equals the previous row's
            // diagonal, the previous row is subtracted, and the row is divided by its new
            // diagonal. This leaves 1 on the diagonal and 0 below it. Row 0 already has a diagonal
            // of 1, so every previous row is normalized when it is used.
            for (int i = 1; i < n; i++) {
                float a = w[i - 1, 1] / w[i, 0];

                w[i, 0] = 0f;
                w[i, 1] = w[i, 1] * a - w[i - 1, 2];
                w[i, 2] = w[i, 2] * a;

                // Only x and z are eliminated; y stays 0 throughout.
                q[i].x = q[i].x * a - q[i - 1].x;
                q[i].z = q[i].z * a - q[i - 1].z;

                w[i, 2] = w[i, 2] / w[i, 1];

                q[i].x = q[i].x / w[i, 1];
                q[i].z = q[i].z / w[i, 1];

                w[i, 1] = 1f;
            }

            // Back substitution: the last row now reads f = q, and each earlier slope is q minus
            // its super-diagonal times the next slope.
            f[n - 1] = new Vector3(q[n - 1].x, 0, q[n - 1].z);

            for (int i = n - 1; i > 0; i--) {
                f[i - 1] = new Vector3(q[i - 1].x - w[i - 1, 2] * f[i].x, 0, q[i - 1].z - w[i - 1, 2] * f[i].z);
            }

            // Points per segment: each segment gets the integer quotient, and the last one takes
            // what is left so the total equals interpolate. For 10 points over 3 segments this
            // gives 3, 3 and 4.
            int[] stream = new int[cp.Length - 1];

            float inc = 0;
            int nowNo  = 0;

            for (int i = 0; i < stream.Length - 1; i++) {
                // The quotient is an integer, so inc grows in whole steps, and (int)inc - nowNo
                // equals that quotient each time.
                inc += interpolate / (cp.Length - 1);

                stream[i] = (int)inc - nowNo;
                nowNo += stream[i];
            }

            stream[stream.Length - 1] = interpolate - nowNo;
            
            int No = 0;

            // Each segment is a cubic in t from 0 to h[i]. a is the start point and c the start
            // slope, while b and d make the cubic reach the next point with slope f[i+1] at t =
            // h[i].
            for (int i = 0; i < n - 1; i++) {
                float wx = h[i];

                float ax = cp[i].x;
                float cx = f[i].x;
                float bx = (cp[i + 1].x - cp[i].x) * 3f / (wx * wx) - (f[i + 1].x + 2f * f[i].x) / wx;
                float dx = (cp[i + 1].x - cp[i].x) * (-2f) / (wx * wx * wx) + (f[i + 1].x + f[i].x) * (1f / (wx * wx));

                float ay = cp[i].z;
                float cy = f[i].z;
                float by = (cp[i + 1].z - cp[i].z) * 3f / (wx * wx) - (f[i + 1].z + 2f * f[i].z) / wx;
                float dy = (cp[i + 1].z - cp[i].z) * (-2f) / (wx * wx * wx) + (f[i + 1].z + f[i].z) * (1f / (wx * wx));

                float t = 0;

                for (int j = 0; j < stream[i]; j++) {
                    // Horner evaluation of a + c·t + b·t² + d·t³.
                    splBuff[No] = new Vector3(
                        (((dx * t + bx) * t) + cx) * t + ax,
                        0,
                        (((dy * t + by) * t) + cy) * t + ay);

                    No++;
                    // t advances by h[i]/div, so a segment with exactly div points stops one step
                    // short of its end, and the next segment's sample at t = 0 supplies that
                    // point.
                    t += wx / div;

                    // The final slot is held back and filled with the exact end point below, so
                    // the accumulated t never decides where the curve stops.
                    if (No >= splBuff.Length - 1) {
                        break;
                    }
                }
            }

            // The last output is the last control point projected to y 0.
            splBuff[interpolate - 1] = new Vector3(cp[n - 1].x, 0, cp[n - 1].z);
        }

        //スプライン曲線ポイントの値を返す
        public Vector3 GetSplinePoint(int idx_)
        {
            // Guards against reads before Init; only the upper index bound is checked.
            if (null == splBuff) {
                Debug.LogError(" !! GetSplinePoint : buffer no initiallize ");
                return Vector3.zero;
            }

            if (idx_ >= splBuff.Length) {
                Debug.LogError(" !! GetSplinePoint : Order Idx Array Overflow ");
                return Vector3.zero;
            }

            return splBuff[idx_];
        }

        //スプライン曲線始点ポイントの値を返す
        public Vector3 GetPointSt()
        {
            return splBuff[0];
        }

        //スプライン曲線制御点ポイントの値を返す
        public Vector3 GetPointCp(int idx_)
        {
            if (idx_ >= cpNum) {
                Debug.LogError("!! GetCpPoint : Order Idx Array Overflow");
                return Vector3.zero;
            }
            
            // The height comes from splBuff[0], which is 0 whether or not the stream has been
            // built, so the control point is returned flat at y 0.
            Vector3 pt = cp[1 + idx_];
            pt.y       = splBuff[0].y;
            
            return pt;
        }

        //スプライン曲線終点ポイントの値を返す
        public Vector3 GetPointEd()
        {
            return splBuff[splBuff.Length - 1]; 
        }
    } /* Spline */
    

    //-------------------------------------------------
    //  @* 逆運動学
    //-------------------------------------------------
    public class IK {
        // 関節ターゲット座標のセット：XY座標._
        //  nodes_:節配列._
        //  vRad_:一度の運動限界角度(ラジアン)._
        //  lRad_:関節の動かせる限界角度(ラジアン)._
        //  dist_:関節間の距離._
        //  pos_:目標座標._
        public static void MoveJointsXY(Node[] nodes_, float vRad_, float lRad_, float dist_, Vector3 pos_)
        {
            // The cosine and sine of the step rotation, read from the shared whole-degree tables,
            // so the value passed is used as a table index.
            float cosRad = YmGameLib.GetInstance().math.Cos(vRad_);
            float sinRad = YmGameLib.GetInstance().math.Sin(vRad_);

            // The tip of the chain. The loop moves its position as each joint rotates, so joints
            // nearer the root score against the updated tip.
            Node lastNode = nodes_[nodes_.Length - 1];

            // Walks from the tip back to the root one joint at a time. Each joint tries a rotation
            // of +vRad_ and of -vRad_ and keeps whichever points the tip more toward the target.
            for (int i = nodes_.Length - 1; i >= 0; i--) {
                Node node = nodes_[i];

                // The vector from this joint to the target; differY holds the y difference.
                float differX = (float)pos_.x - (float)node.pos.x;
                float differY = (float)pos_.y - (float)node.pos.y;

                // lj is the unrotated vector from joint to tip, and its dot product with the
                // target vector is the score to beat. At the tip itself this vector is zero, so
                // every score is 0 and the tip joint never turns.
                JointVector lj = new JointVector();
                lj.pos.x = (float)lastNode.pos.x - (float)node.pos.x;
                lj.pos.y = (float)lastNode.pos.y - (float)node.pos.y;
                lj.dotXY(differX, differY);

                JointVector pj = new JointVector();
                // The positive step is tried only if the accumulated angle stays within +lRad_.
                // Otherwise pj copies the current score, and the strict comparisons below can
                // never choose it.
                if (node.rad + vRad_ <= lRad_) {
                    // Rotates the tip vector by +vRad_ about this joint. Rotation keeps its
                    // length, so a larger dot product means the tip points closer to the target.
                    pj.pos.x = (cosRad * lj.pos.x) - (sinRad * lj.pos.y);
                    pj.pos.y = (sinRad * lj.pos.x) + (cosRad * lj.pos.y);
                    pj.dotXY(differX, differY);
                }
                else {
                    pj.n = lj.n;
                }

                JointVector nj = new JointVector();
                // The negative step mirrors this: it is allowed only while the angle stays at or
                // above -lRad_, and it rotates by -vRad_.
                if (node.rad - vRad_ >= -lRad_) {
                    nj.pos.x = (cosRad * lj.pos.x) + (sinRad * lj.pos.y);
                    nj.pos.y = (-sinRad * lj.pos.x) + (cosRad * lj.pos.y);
                    nj.dotXY(differX, differY);
                }
                else {
                    nj.n = lj.n;
                }

                // The comparisons are strict, so nothing rotates on a tie. At most one of the two
                // branches can run, since each must beat the other.
                if (pj.n > lj.n && pj.n > nj.n) {
                    node.rad += vRad_;

                    // Moves the tip to match the chosen rotation, so the next joint toward the
                    // root scores against it.
                    lastNode.pos.x = (float)node.pos.x + pj.pos.x;
                    lastNode.pos.y = (float)node.pos.y + pj.pos.y;
                }

                if (nj.n > lj.n && nj.n > pj.n) {
                    node.rad -= vRad_;

                    lastNode.pos.x = (float)node.pos.x + nj.pos.x;
                    lastNode.pos.y = (float)node.pos.y + nj.pos.y;
                }
            }

            // 節ノードの座標再計算.
            float dx = dist_;
            float dy = 0;

            // Positions are rebuilt from nodes_[0], which never moves. Each offset is the previous
            // offset rotated by the previous node's rad, starting from (dist_, 0), so rad is an
            // angle relative to the previous segment and each segment stays about dist_ long. For
            // example, node 0 at 90 and node 1 at 0 put both segments along +y. This overwrites
            // the tip position the loop estimated.
            for (int i = 1; i < nodes_.Length; i++) {
                Node beforeNode = nodes_[i - 1];
                Node node       = nodes_[i];

                float cosNode = YmGameLib.GetInstance().math.Cos(beforeNode.rad);
                float sinNode = YmGameLib.GetInstance().math.Sin(beforeNode.rad);

                float xDot = ((cosNode * dx) - (sinNode * dy));
                float yDot = ((sinNode * dx) + (cosNode * dy));

                node.pos.x = (float)beforeNode.pos.x + xDot;
                node.pos.y = (float)beforeNode.pos.y + yDot;

                dx = xDot;
                dy = yDot;
            }
        }
                
        // 関節ターゲット座標のセット：YZ座標._
        //  nodes_:節配列._
        //  vRad_:一度の運動限界角度(ラジアン)._
        //  lRad_:関節の動かせる限界角度(ラジアン)._
        //  dist_:関節間の距離._
        //  pos_:目標座標._
        public static void MoveJointsYZ(Node[] nodes_, float vRad_, float lRad_, float dist_, Vector3 pos_)
        {
            // The same solver as MoveJointsXY with z in the role of x: rotations happen in the YZ
            // plane, and x positions are left unchanged.
            float cosRad = YmGameLib.GetInstance().math.Cos(vRad_);
            float sinRad = YmGameLib.GetInstance().math.Sin(vRad_);
            
            Node lastNode = nodes_[nodes_.Length - 1];

            for (int i = nodes_.Length - 1; i >= 0; i--) {
                Node node = nodes_[i];

                // differX holds the z difference, matching the first argument of dotYZ.
                float differX = (float)pos_.z - (float)node.pos.z;
                float differY = (float)pos_.y - (float)node.pos.y;

                JointVector lj = new JointVector();
                lj.pos.z = (float)lastNode.pos.z - (float)node.pos.z;
                lj.pos.y = (float)lastNode.pos.y - (float)node.pos.y;
                lj.dotYZ(differX, differY);

                JointVector pj = new JointVector();
                if (node.rad + vRad_ <= lRad_) {
                    pj.pos.z = (cosRad * lj.pos.z) - (sinRad * lj.pos.y);
                    pj.pos.y = (sinRad * lj.pos.z) + (cosRad * lj.pos.y);
                    pj.dotYZ(differX, differY);
                }
                else {
                    pj.n = lj.n;
                }

                JointVector nj = new JointVector();
                if (node.rad - vRad_ >= -lRad_) {
                    nj.pos.z = (cosRad * lj.pos.z) + (sinRad * lj.pos.y);
                    nj.pos.y = (-sinRad * lj.pos.z) + (cosRad * lj.pos.y);
                    nj.dotYZ(differX, differY);
                }
                else {
                    nj.n = lj.n;
                }

                if (pj.n > lj.n && pj.n > nj.n) {
                    node.rad += vRad_;

                    lastNode.pos.z = (float)node.pos.z + pj.pos.z;
                    lastNode.pos.y = (float)node.pos.y + pj.pos.y;
                }

                if (nj.n > lj.n && nj.n > pj.n) {
                    node.rad -= vRad_;

                    lastNode.pos.z = (float)node.pos.z + nj.pos.z;
                    lastNode.pos.y = (float)node.pos.y + nj.pos.y;
                }
            }

            // 節ノードの座標再計算.
            float dz = dist_;
            float dy = 0;

            // Rebuilds positions as in the XY version, starting from an offset of dist_ along z.
            for (int i = 1; i < nodes_.Length; i++)
            {
                Node beforeNode = nodes_[i - 1];
                Node node = nodes_[i];

                float cosNode = YmGameLib.GetInstance().math.Cos(beforeNode.rad);
                float sinNode = YmGameLib.GetInstance().math.Sin(beforeNode.rad);

                float xDot = ((cosNode * dz) - (sinNode * dy));
                float yDot = ((sinNode * dz) + (cosNode * dy));

                node.pos.z = (float)beforeNode.pos.z + xDot;
                node.pos.y = (float)beforeNode.pos.y + yDot;

                dz = xDot;
                dy = yDot;
            }
        }

        //-------------------------------------------------
        //  @* 節クラス
        //-------------------------------------------------		
        public class Node {
            public Vector3 pos;
            /// <summary>
            /// The angle relative to the previous segment. The solver changes it in steps of vRad_,
            /// and the Math tables read it as whole degrees.
            /// </summary>
            public float rad;

            /// <summary>
            /// rad_ is an int parameter, so the constructor can only set whole-number starting
            /// angles.
            /// </summary>
            public Node(Vector3 pos_, int rad_ = 0)
            {
                pos = pos_;
                rad = rad_;
            }
        } /* class Node */


        //-------------------------------------------------
        //  @* ベクトルクラス
        //-------------------------------------------------		
        public class JointVector {
            public Vector3 pos;
            /// <summary>
            /// The score: a dot product with the vector from joint to target, set by dotXY or dotYZ
            /// or copied from another JointVector.
            /// </summary>
            public float n;

            public JointVector()
            {

            }

            public void dotXY(float dx_, float dy_)
            {
                n = (pos.x * dx_) + (pos.y * dy_);
            }

            public void dotYZ(float dz_, float dy_)
            {
                n = (pos.z * dz_) + (pos.y * dy_);
            }
        } /* class JointVector */
    }


    //-------------------------------------------------
    //  @* 放物線運動クラス
    //-------------------------------------------------		
	public class Parabola {
        private float        time     =  1f;        // 放物線運動全体の時間
        private float        fps      = 60f;        // 秒間フレーム数
        private float        gravity  = -9.8f;      // 重力
        /// <summary>
        /// Gravity is applied each step as gravity * dt, so dt scales how strongly the path bends,
        /// separately from fps.
        /// </summary>
        private float        dt       =  0.05f;     // 重力を与える時間

        private float        frame;
        private Vector3      stPos;
        private Vector3      edPos;
        private float        dx=0;   // 放物線方向X
        private float        dy=0;   // 放物線方向Y
        private float        dz=0;   // 放物線方向Z

        private Vector3[]    arrayPos;

        // コンストラクタ
        public Parabola()
        {

        }

        // 条件セット
        public void Set(float time_, float fps_, float gravity_, float dt_)
        {
            // Each setting falls back to its default when out of range: time, fps and dt must be
            // positive and gravity negative, so Set(0, 0, 0, 0) restores 1, 60, -9.8 and 0.05.
            if (0f < time_) {
                time = time_;
            }
            else {
                time = 1f;
            }

            if (0 < fps_) {
                fps = fps_;
            }
            else {
                fps = 60f;
            }

            if (0 > gravity_) {
                gravity = gravity_;
            }
            else {
                gravity = -9.8f;
            }

            if (0 < dt_) {
                dt = dt_;
            }
            else {
                dt = 0.05f;
            }

            // The number of steps: 1 second at 60 fps gives 60. Init computes this again, so Set
            // must come before Init to affect the velocities.
            frame = this.time * this.fps;
        }

        /// <summary>
        /// The step counter; Init resets it to 0.
        /// </summary>
        private float workFrame = -1f;

        // 初期化
        public void Init(Vector3 st_, Vector3 ed_)
        {
            workFrame = 0;
            frame     = time * fps;

            stPos      = st_;
            // Heights are scaled by 100 internally and divided back by 100 in GetPos and
            // MakeArray, so callers pass and receive unscaled values.
            stPos.y   *= 100f;           // 表示座標調整（100倍(cm)から1倍(m)へ変換）

            edPos      = ed_;
            edPos.y   *= 100f;           // 表示座標調整（100倍(cm)から1倍(m)へ変換）
            
            // Horizontal motion is linear: x and z move the same amount each step, so 6 units over
            // 60 frames is 0.1 per step.
            dx = (edPos.x - stPos.x) / frame;

            // 表示座標の调整
            float dify = edPos.y - stPos.y;
            // The starting vertical speed is the height change minus the drop gravity adds over
            // the frames (0.5 · frame² · gravity · dt), spread over frame steps. With negative
            // gravity this makes dy larger, so the path rises first.
            dy = (dify - 0.5f * frame * frame * gravity * dt) / frame;

            dz = (edPos.z - stPos.z) / frame;
        }

        // 更新
        public bool Update()
        {       
            // Gravity is added before moving, so the first step already uses the reduced speed.
            // Steps run while workFrame is 0 through frame, so 60 frames give 61 steps before
            // Update returns true.
            if (workFrame <= frame) {
                dy += gravity * dt;

                stPos.x += dx;
                stPos.y += dy;
                stPos.z += dz;

                workFrame++;

                return false;
            }
            else {
                // True means the flight is finished; the position no longer changes.
                return true;
            }
        }

        // 座標取得
        public Vector3 GetPos()
        {
            // A copy of the internal position with the height scaled back.
            Vector3 pos = stPos;
            pos.y /= 100f;
            return pos;
        }

        // 放物線上のすべての座標数を配列に保持
        public void MakeArray()
        {
            // Simulates on local copies, so the live position and speed stay untouched. It starts
            // from the current stPos, so calling it right after Init records the whole flight.
            float dy                = this.dy;
            Vector3 move            = stPos;
            // One entry per step, so a frame of 60 gives 61 entries; entry 0 is already one step
            // past the start.
            arrayPos                = new Vector3[(int)frame + 1];

            for (int k = 0; k <= frame; k++) {
                dy += gravity * dt;

                move.x += dx;
                move.y += dy;
                move.z += dz;

                Vector3 dspMove = move;
                dspMove.y /= 100f;

                arrayPos[k] = dspMove;
            }
        }

        // 放物線上のすべての座標配列を返す
        public Vector3[] GetArray()
        {
            return arrayPos;
        }

        // 放物線上のすべての座標配列の要素を返す
        public Vector3 GetArrayPos(int idx_)
        {
            // Only the upper bound is checked; an index past the end logs and returns zero.
            if (idx_ >= arrayPos.Length) {
                Debug.LogError("GetArrayPos : index over");
                return Vector3.zero;
            }

            return arrayPos[idx_];
        }
    } /* Parabola */


    //-------------------------------------------------
    //  @* キャプチャクラス
    //-------------------------------------------------
    public class Capture {
        /// <summary>
        /// The payload for both capture formats that wrap PNG bytes. It derives from
        /// Serializer.Type, so Serializer's generic methods and its type guard accept it.
        /// </summary>
        [System.Serializable]
        public class CAPTURE_DATA : Serializer.Type {
            public  string  name;
            public  long    size;
            public  string  path;
            public  byte[]  bytes;
        }      

        /// <summary>
        /// Written into the name field of every CAPTURE_DATA this class builds.
        /// </summary>
        public const string CAPTURE_SERIALIZE_NAME = "CAPTURE_DATA";

        public CAPTURE_DATA CaptureData;                // キャプチャデータ
        public Texture2D    Tex2d;                      // 生成されたテクチャ
        public string       Name;                       // 生成するキャプチャファイルの名前
        public EventDelegate.Callback Callback;         // スクリーンキャプチャ完了後のデリゲート
        /// <summary>
        /// Holds the output of CreateEncryptData and the input stored by CreateDecryptData.
        /// </summary>
        public byte[]       EncryptStream;              // 暗号化されたストリーム

        /// <summary>
        /// The PNG bytes of the last save or read; m_FileInfo exists only after one of the file
        /// coroutines has created it.
        /// </summary>
        public byte[]       ByteStream { get { return m_FileInfo.bytes; } }

        //-------------------------------------------------
        // ファイルインフォ
        //-------------------------------------------------
        private class SnapFileInfo
        {
            /// <summary>
            /// Shared between a coroutine and one worker thread. The coroutine fills path (and
            /// bytes for a save), and the thread does the file work and then sets IsFinished, which
            /// the coroutine polls before it reads bytes.
            /// </summary>
            public  byte[] bytes;
            public  string path;
            public  bool   IsFinished;

            public  SnapFileInfo()
            {
                IsFinished = false;
            }

            public void finish()
            {
                IsFinished = true;
            }
        }

        /// <summary>
        /// Replaced by a new object for each save or read, so a finished flag from an earlier run
        /// never ends a later wait.
        /// </summary>
        SnapFileInfo m_FileInfo;

        //-------------------------------------------------
        // スレッド　PNGのキャプチャファイルを生成
        //-------------------------------------------------
        void saveSnapFile(object _obj) 
        {
            // Runs on the worker thread and does only file IO, since the PNG was encoded on the
            // main thread before the thread started.
            SnapFileInfo _info = (SnapFileInfo)_obj;

            // アウトプットキャプチャファイル
            System.IO.File.WriteAllBytes(_info.path, _info.bytes);

            // Set only after the write returns, so the coroutine's wait ends after the file is
            // written.
            _info.finish();
        }

        //-------------------------------------------------
        // スレッド　PNGのシリアライズファイルを生成
        //-------------------------------------------------
        void saveSerializeSnapFile(object _obj) 
        {
            SnapFileInfo _info = (SnapFileInfo)_obj;

            // アウトプットキャプチャファイル シリアライズ版
            CaptureData         = new CAPTURE_DATA();
            // Wraps the PNG bytes with their length and path and writes the BinaryFormatter output
            // instead of a plain PNG; loadSerializeSnapFile reverses this.
            CaptureData.name    = CAPTURE_SERIALIZE_NAME;
            CaptureData.size    = _info.bytes.Length;
            CaptureData.path    = _info.path;
            CaptureData.bytes   = _info.bytes;

            byte[] result       = YmGameLib.Serializer.Serialize(CaptureData);

            System.IO.File.WriteAllBytes(_info.path, result);

            _info.finish();
        }

        //-------------------------------------------------
        // スレッド　PNGのキャプチャファイルをロード
        //-------------------------------------------------
        void loadSnapFile(object _obj)
        {
            SnapFileInfo _info = (SnapFileInfo) _obj;

            // Replaces bytes, which the coroutine later passes to LoadImage.
            _info.bytes = System.IO.File.ReadAllBytes(_info.path);

            _info.finish();
        }

        //-------------------------------------------------
        // スレッド　PNGのシリアライズファイルをロード
        //-------------------------------------------------
        void loadSerializeSnapFile(object _obj)
        {
            SnapFileInfo _info = (SnapFileInfo)_obj;

            byte[] loadbyte = System.IO.File.ReadAllBytes(_info.path);
            // Deserialize applies the type guard, so the file must hold only allowed types; the
            // PNG bytes are then taken out of the wrapper.
            CaptureData     = YmGameLib.Serializer.Deserialize<CAPTURE_DATA>(loadbyte);
            _info.bytes     = CaptureData.bytes;

            _info.finish();
        }
        
        //-------------------------------------------------
        // コンストラクタ
        //-------------------------------------------------
        public Capture()
        {
            // The default file name under persistentDataPath, used by every save and read unless
            // changed.
            Name = "captureTex.png";    // 生成するキャプチャファイルの名前
            Callback = null;            // スクリーンキャプチャ完了後へ渡すデリゲート
        }

        //-------------------------------------------------
        // コルーチン スクリーンキャプチャ　＊絶対に１フレーム以上挟んでから撮ること * 
        //-------------------------------------------------
        public IEnumerator CoroutineScreenCapture(bool isSerialize_)
        {
            // Three end-of-frame waits give the scene time to render fully before the screen is
            // read.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            // 既存ファイルを削除
            string filePath = Application.persistentDataPath + "/" + this.Name;
            // File.Delete does not throw when the file is absent, so a first capture proceeds
            // normally. Deleting first makes the later Exists check reflect this run's write.
            System.IO.File.Delete(filePath);

            yield return new WaitForEndOfFrame();

            // スクリーンキャプチャ用のテクスチャを生成
            Tex2d = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            // 読み込み
            Tex2d.ReadPixels(new Rect(
                0, 
                0, 
                (float) Screen.width, 
                (float) Screen.height), 
                0, 
                0, 
                false
            );

            // ReadPixels copies the rendered frame into the texture's CPU copy, and Apply uploads
            // it so the texture can be drawn.
            Tex2d.Apply();
            
            // スレッド開始
            m_FileInfo = new SnapFileInfo();
            // Encoding happens here on the main thread because it uses the texture; the worker
            // only writes bytes.
            m_FileInfo.bytes = Tex2d.EncodeToPNG();
            m_FileInfo.path = filePath;

            Thread _thread;

            // isSerialize_ chooses between a raw PNG file and the serialized wrapper, and the same
            // flag must be passed to CoroutineReadTex later.
            if (!isSerialize_)
                _thread = new Thread (saveSnapFile);
            else
                _thread = new Thread (saveSerializeSnapFile);

            _thread.Start (m_FileInfo);

            // Yields each frame until the worker sets IsFinished, which keeps the main thread
            // responsive during the write.
            while (!m_FileInfo.IsFinished)
            {
                yield return new WaitForSeconds(0);
            }


            yield return new WaitForEndOfFrame ();

            //ファイルがあるかどうかだけチェックしてる
            bool isFileComplete = System.IO.File.Exists(filePath);

            // A missing file ends the coroutine without running Callback.
            if (!isFileComplete) 
            {
                Debug.Log("cant find [" + this.Name + "] file");
                yield break;
            }
            
            // Callback runs once and is then cleared, so each capture needs its own assignment.
            if (null != Callback)
            {
                Callback();
                Callback = null;
            }
        }

        //-------------------------------------------------
        // コルーチン スクリーンキャプチャの作成のみ
        //-------------------------------------------------
        public IEnumerator CoroutineCreateScreenCaptureTex()
        {
            // Follows the capture steps of CoroutineScreenCapture but deletes and writes no file;
            // the texture stays in Tex2d for the caller.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            
            // スクリーンキャプチャ用のテクスチャを生成
            Tex2d = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

            // 読み込み
            Tex2d.ReadPixels(new Rect(
                0, 
                0, 
                (float) Screen.width, 
                (float) Screen.height), 
                0, 
                0, 
                false
            );

            Tex2d.Apply();
            
            yield return new WaitForEndOfFrame();

            if (null != Callback)
            {
                Callback();
                Callback = null;
            }
        }

        //-------------------------------------------------
        // 暗号化データを作成
        //-------------------------------------------------
        public void CreateEncryptData(byte[] stream_)
        {
            // The path is only recorded in the payload; nothing is written to disk here.
            string path = Application.persistentDataPath + "/" + this.Name;

            // キャプチャ用のテクスチャーデータを生成
            CaptureData         = new CAPTURE_DATA();
            CaptureData.name    = CAPTURE_SERIALIZE_NAME;
            CaptureData.size    = stream_.Length;
            CaptureData.path    = path;
            // stream_ is stored as given. The record is then JSON-encoded and its UTF-8 text
            // encrypted, so EncryptStream holds ciphertext of the whole record, PNG bytes
            // included.
            CaptureData.bytes   = stream_;

            // Jsonのシリアライザーから変換
            string jsonstr = Dorbetor.NewJSON.JsonEncode(CaptureData);

            // 生成したjsonデータを暗号化
            EncryptStream = Encryption.EncryptString(jsonstr);
        }

        //-------------------------------------------------
        // 復号データを作成
        //-------------------------------------------------
        public void CreateDecryptData(byte[] encryptStream_)
        {
            // Reverses CreateEncryptData: it decrypts to JSON, decodes the record, then rebuilds a
            // texture from its PNG bytes.
            EncryptStream   = encryptStream_;

            // 暗号化された物を復号
            string jsonstr  = YmGameLib.Encryption.DecryptString(EncryptStream);
            jsonstr.Trim(new char[] {'\0'});

            // デシリアライズ（Jsonから復元）
            CaptureData = Dorbetor.NewJSON.JsonDecode<CAPTURE_DATA>(jsonstr);


            // 復号データからテクスチャを生成
            Tex2d = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            // LoadImage resizes the texture to the PNG's own dimensions, so the screen-sized
            // allocation above need not match the image.
            Tex2d.LoadImage(CaptureData.bytes);
            Tex2d.Apply();
        }

        //-------------------------------------------------
        // テクスチャをPNGのキャプチャファイルを保持する
        //-------------------------------------------------
        public IEnumerator CoroutineSaveTex(bool isSerialize_)
        {
            // There is nothing to save until a capture or a read has filled Tex2d.
            if (null == Tex2d)
                yield break;

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            // 既存ファイルを削除
            string filePath = Application.persistentDataPath + "/" + this.Name;
            // Deleting first means the Exists check below reflects only this run's write.
            System.IO.File.Delete(filePath);

            yield return new WaitForEndOfFrame();

            // スレッド開始
            m_FileInfo = new SnapFileInfo();
            // Encodes the current Tex2d on the main thread before the worker starts.
            m_FileInfo.bytes = Tex2d.EncodeToPNG();
            m_FileInfo.path = filePath;

            Thread _thread;

            if (!isSerialize_)
                _thread = new Thread (saveSnapFile);
            else
                _thread = new Thread (saveSerializeSnapFile);

            _thread.Start (m_FileInfo);

            while (!m_FileInfo.IsFinished)
            {
                yield return new WaitForSeconds(0);
            }


            yield return new WaitForEndOfFrame ();

            //ファイルがあるかどうかだけチェックしてる
            bool isFileComplete = System.IO.File.Exists(filePath);

            if (!isFileComplete) 
            {
                Debug.Log("cant find [" + this.Name + "] file");
                yield break;
            }
            
            if (null != Callback)
            {
                Callback();
                Callback = null;
            }
        }

        //-------------------------------------------------
        // PNGのキャプチャファイルをロードしてテクスチャを生成
        //-------------------------------------------------
		public IEnumerator CoroutineReadTex(bool isSerialize_)
        {
            // Waits a few frames before touching the file.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            string filePath = Application.persistentDataPath + "/" + this.Name;

            yield return new WaitForEndOfFrame();

            //ファイルがあるかどうかだけチェックしてる (before the read: the reading thread throws on a missing file)
            bool isFileComplete = System.IO.File.Exists(filePath);

            if (!isFileComplete) 
            {
                Debug.Log("cant find [" + this.Name + "] file");
                yield break;
            }

            // スレッド開始
            m_FileInfo       = new SnapFileInfo();
            m_FileInfo.path  = filePath;

            Thread _thread;

            // The flag must match the one used when the file was saved. A raw PNG cannot be
            // deserialized as the wrapper, and a serialized file given to LoadImage is not a PNG.
            if (!isSerialize_)
                _thread = new Thread (loadSnapFile);
            else
                _thread = new Thread (loadSerializeSnapFile);

            _thread.Start (m_FileInfo);

            while (!m_FileInfo.IsFinished)
            {
                yield return new WaitForSeconds(0);
            }


            yield return new WaitForEndOfFrame ();


            // テクスチャを生成
            Tex2d = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            // LoadImage sizes the texture to the loaded image, whatever the screen size.
            Tex2d.LoadImage(m_FileInfo.bytes);
            Tex2d.Apply();


            if (null != Callback)
            {
                Callback();
                Callback = null;
            }
        }

    } /* Capture */


    //-------------------------------------------------
    //  @* シリアライザクラス
    //-------------------------------------------------
	public class Serializer {
        // 型
        [System.Serializable]
        public class Type {}


        // コンストラクタ
        public Serializer()
        {
		
        }

        //-------------------------------------------------
        // 復元を許可する型のみを解決するバインダー
        //-------------------------------------------------
        private sealed class TypeGuardBinder : SerializationBinder
        {
            /// <summary>
            /// BinaryFormatter calls this for each type named in the stream. Resolving by name plus
            /// assembly and rejecting anything not allowed stops deserialization with a
            /// SerializationException before an object of that type is built.
            /// </summary>
            public override System.Type BindToType(string assemblyName_, string typeName_)
            {
                // GetType returns null for names it cannot resolve, and those are rejected the
                // same way as a type that is not allowed.
                System.Type t = System.Type.GetType(typeName_ + ", " + assemblyName_);

                if (null == t || !IsAllowed(t)) {
                    throw new SerializationException("type not allowed : " + typeName_);
                }

                return t;
            }

            /// <summary>
            /// Allowed are arrays and generics whose element and argument types are allowed, any
            /// type in this assembly, primitives, enums, string, decimal, DateTime, and types in
            /// System.Collections.Generic. List&lt;int&gt; passes, while a List of a type from
            /// another assembly fails on its argument.
            /// </summary>
            private static bool IsAllowed(System.Type t_)
            {
                if (t_.IsArray) {
                    return IsAllowed(t_.GetElementType());
                }

                if (t_.IsGenericType) {
                    foreach (System.Type arg in t_.GetGenericArguments()) {
                        if (!IsAllowed(arg)) {
                            return false;
                        }
                    }
                    // Once the arguments pass, the open generic definition is checked, so the
                    // namespace test applies to List<> itself.
                    t_ = t_.GetGenericTypeDefinition();
                }

                // Any type declared in the same assembly as Serializer is accepted, including
                // CAPTURE_DATA.
                if (t_.Assembly == typeof(Serializer).Assembly) {
                    return true;
                }

                if (t_.IsPrimitive || t_.IsEnum || t_ == typeof(string) || t_ == typeof(decimal) || t_ == typeof(DateTime)) {
                    return true;
                }

                return t_.Namespace == "System.Collections.Generic";
            }
        }

        //-------------------------------------------------
        // オブジェクトからバイナリーファイルを作成
        //-------------------------------------------------
        public static void Write<T>(T object_, string path_) where T : Type
        {
            // FileMode.Create overwrites an existing file.
            var fs  = new FileStream(path_, FileMode.Create, FileAccess.Write);
            var bf  = new BinaryFormatter();
            bf.Serialize(fs, object_);
            fs.Close();
        }

        //-------------------------------------------------
        // バイナリーファイルからオブジェクトを作成
        //-------------------------------------------------
        public static T Read<T>(string path_) where T : Type
        {

            var fs  = new FileStream(path_, FileMode.Open, FileAccess.Read);
            var bf  = new BinaryFormatter();
            // Reading applies the type guard; writing does not use a binder.
            bf.Binder = new TypeGuardBinder();

            // The cast throws if the stream holds an allowed type other than T.
            var stt = (T)bf.Deserialize(fs);
            fs.Close();
            return stt;
        }

        //-------------------------------------------------
        // オブジェクトからシリアライズデータを作成
        //-------------------------------------------------
        public static byte[] Serialize(System.Object object_)
        {
            // Serializes any object into memory without the Type constraint; saveSerializeSnapFile
            // uses it.
            MemoryStream   ms = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();

            bf.Serialize(ms, object_);

            Debug.Log("finish serialize.");

            return ms.ToArray();
        }
        
        //-------------------------------------------------
        // シリアライズデータからオブジェクトを作成
        //-------------------------------------------------
        public static T Deserialize<T>(byte[] stream_) where T : Type
        {
            MemoryStream    ms = new MemoryStream(stream_);
            BinaryFormatter bf = new BinaryFormatter();
            // Applies the same type guard as Read before any object is built.
            bf.Binder = new TypeGuardBinder();

            T stt = (T)bf.Deserialize(ms);
            ms.Close();

            Debug.Log("finish deserialize.");

            return stt;
        }
	} /* Serializer */


	//-------------------------------------------------
    //  @* 暗号化クラス
    //-------------------------------------------------
	public class Encryption {
        //-------------------------------------------------
        // ビットの定数定義
        //-------------------------------------------------
        private const int KEY_SIZE      = 256;          // キーは256bit固定
        /// <summary>
        /// Together these select AES with a 128-bit block, so the IV must be 16 bytes; CBC mode and
        /// PKCS7 padding are set per call.
        /// </summary>
        private const int BLOCK_SIZE    = 128;          // ブロック長は128bit固定

        // コンストラクタ
        public Encryption()
        {
        }

        //-------------------------------------------------
        // 暗号化キー
        //-------------------------------------------------
        public static string AESKey     = "AES_KEY_PLACEHLD";
        /// <summary>
        /// The key and IV are the UTF-8 bytes of these strings, read on each call, so their encoded
        /// lengths must be a valid AES key size and 16 bytes.
        /// </summary>
        public static string AESIV      = "AES_IV_PLACEHOLD";


        //-------------------------------------------------
        // 文字列を暗号化して指定されたファイルに吐き出す
        //-------------------------------------------------
        public static byte[] EncryptString(string string_)
        {
            // バイト列に変換
            var targetData  = System.Text.Encoding.UTF8.GetBytes(string_);
  
            // The UTF-8 bytes take the same path as raw streams; DecryptString decodes with UTF-8
            // to match.
            return  EncryptStream(targetData);
        }

        //-------------------------------------------------
        // バイト配列を暗号化
        //-------------------------------------------------
        public static byte[] EncryptStream(byte[] stream_)
        {
            byte[] targetData   = stream_;
          
            using(var rm = new RijndaelManaged())
            {
                // PKCS7 always adds padding: 20 bytes encrypt to 32, and 32 bytes to 48, because a
                // full extra block is added when the input is already aligned.
                rm.Padding      = PaddingMode.PKCS7;
                rm.Mode         = CipherMode.CBC;
                rm.KeySize      = KEY_SIZE;
                rm.BlockSize    = BLOCK_SIZE;

                var key         = System.Text.Encoding.UTF8.GetBytes(AESKey);
                var iv          = System.Text.Encoding.UTF8.GetBytes(AESIV);

                using(var encrypt = rm.CreateEncryptor(key, iv))
                {
                    using(var mem = new MemoryStream())
                    {
                        using(var cs = new CryptoStream(mem, encrypt, CryptoStreamMode.Write))
                        {
                            cs.Write(targetData, 0, targetData.Length);
                            // FlushFinalBlock writes the padded last block; reading mem before it
                            // would miss those bytes.
                            cs.FlushFinalBlock();

                            Debug.Log("finish encrypt.");

                            // ToArray copies the contents out, so the array stays usable after the
                            // streams are disposed.
                            return mem.ToArray();
                        }
                    }

                }
              
            }
              
        }

        //-------------------------------------------------
        // 指定されたファイルのデータを復号
        //-------------------------------------------------
        public static string DecryptString(byte[] encryptStream_)
        {
            // Decoding uses UTF-8 to mirror EncryptString.
            byte[] targetData = DecryptStream(encryptStream_);
            string _str = System.Text.Encoding.UTF8.GetString(targetData);


            return _str;
        }

        public static byte[] DecryptStream(byte[] encryptStream_)
        {
            // Mode, padding, key, IV and sizes must match EncryptStream for the ciphertext to
            // decrypt.
            RijndaelManaged rm = new RijndaelManaged();

            rm.Padding      = PaddingMode.PKCS7;
            rm.Mode         = CipherMode.CBC;
            rm.KeySize      = KEY_SIZE;
            rm.BlockSize    = BLOCK_SIZE;

            var key         = System.Text.Encoding.UTF8.GetBytes(AESKey);
            var iv          = System.Text.Encoding.UTF8.GetBytes(AESIV);

            // AES復号
            using(var transform = rm.CreateDecryptor(key, iv))
            {
                using(var mem = new MemoryStream(encryptStream_))
                using(var cs = new CryptoStream(mem, transform, CryptoStreamMode.Read))
                {
                        int r, rLength=0;
                        // 0x01000000 bytes is 16 MiB. buf receives each read and buffer
                        // accumulates them, so the decrypted total must fit in bufSize or
                        // Array.Copy throws.
                        int bufSize   = 0x01000000;

                        byte[] buf    = new byte[bufSize];
                        byte[] buffer = new byte[bufSize];
                        
                        while(true)
                        {
                            // Read returns 0 at the end of the stream, and the padding has been
                            // removed by then, so rLength ends at the plaintext length.
                            r = cs.Read(buf, 0, buf.Length);
                            Debug.Log("read size = " + r);
                            if (r == 0)
                                break;

                            Array.Copy(buf, 0, buffer, rLength, r);
                            rLength += r;
                        }
                        
                        // Trims the 16 MiB accumulator down to the bytes actually read.
                        byte[] decryptStream = new byte[rLength];
                        Array.Copy(buffer, 0, decryptStream, 0, rLength);


                        Debug.Log("finish decrypt.");

                        return decryptStream;
                }
            }
        }
    } /* Encryption */

} /* YmGameLib */
