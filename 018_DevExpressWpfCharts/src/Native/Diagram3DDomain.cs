/*
 * Computes the camera and projection for one 3D diagram domain. Calculate derives a view radius
 * from the domain extents and asks the subclass for the model transform. It then extracts that
 * transform's rotation, builds a perspective or orthographic camera from the diagram's zoom,
 * scroll and perspective settings, and multiplies model and camera into one matrix. Project uses
 * that matrix to map 3D points to viewport points. Width, Height and Depth feed the view radius,
 * so a subclass must set them before Calculate runs.
 */
using System;

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace DevExpress.Wpf.Charts.Native {
    public abstract class Diagram3DDomain : DiagramDomain {
        double viewRadius;
        Matrix3D transformMatrix;
        Transform3D rotationOnlyTransform;
        Transform3DGroup modelTransform;
        ProjectionCamera projectionCamera;
        double width;
        double height;
        double depth;

        protected abstract Transform3DGroup CreateModelTransform();

        /// <summary>
        /// Rotates by angleY degrees about the X axis first, then by angleX degrees about the Y
        /// axis, each appended to the given matrix. Matrix3D is a struct, so the caller's matrix is
        /// unchanged and the result is returned.
        /// </summary>
        public static Matrix3D PerformRotation(Matrix3D rotationMatrix, double angleX, double angleY) {
            Quaternion q1 = new Quaternion(new Vector3D(0.0, 1.0, 0.0), angleX);
            Quaternion q2 = new Quaternion(new Vector3D(1.0, 0.0, 0.0), angleY);
            rotationMatrix.Rotate(q2);
            rotationMatrix.Rotate(q1);
            return rotationMatrix;
        }

        protected Diagram3D Diagram { get { return (Diagram3D)base.Diagram; } }
        public Transform3D RotationOnlyTransform { get { return rotationOnlyTransform; } }
        public Transform3DGroup ModelTransform { get { return modelTransform; } }
        public ProjectionCamera Camera { get { return projectionCamera; } }

        public double Width { 
            get { return width; } 
            protected set { width = value; }
        }
        public double Height {
            get { return height; }
            protected set { height = value; }
        }
        public double Depth {
            get { return depth; }
            protected set { depth = value; }
        }

        protected Diagram3DDomain(Diagram diagram, Rect viewport) : base (diagram, viewport) {
        }

        /// <summary>
        /// viewSize starts as the diameter of the enclosing sphere. Content wider than tall
        /// enlarges it by the aspect ratio, and zoom divides it: radius 10, content 400×200 and
        /// zoom 200% give 20 * 2 * 0.5 = 20. Each scroll offset is viewSize / 2 per 100 percent, so
        /// scroll 50 shifts the camera by 5 in that case.
        /// </summary>
        ProjectionCamera CreateProjectionCamera() {
            ProjectionCamera camera;
            double cameraDistance;
            double viewSize = viewRadius * 2;
            double contentWidth = Diagram.ContentWidth;
            double contentHeight = Diagram.ContentHeight;

            if (contentWidth > contentHeight) {
                viewSize *= contentWidth / contentHeight;
            }
            viewSize *= 100d / Diagram.ZoomPercent;
            double xOffet = viewSize * Diagram.HorizontalScrollPercent / 200;
            double yOffset = viewSize * Diagram.VerticalScrollPercent / 200;

            // A perspective camera is placed so its field of view spans viewSize. The half-angle
            // in radians is PerspectiveAngle / 360 * π; for example, 90 degrees and viewSize 20
            // give 10 / tan(45°) = 10.
            if (Diagram.PerspectiveAngle > 0) {
                PerspectiveCamera perspectiveCamera = new PerspectiveCamera();
                perspectiveCamera.FieldOfView = Diagram.PerspectiveAngle;
                camera = perspectiveCamera;
                cameraDistance = viewSize / 2 / Math.Tan(Diagram.PerspectiveAngle / 360 * Math.PI);
            }
            else {
                OrthographicCamera orthographicCamera = new OrthographicCamera();
                orthographicCamera.Width = viewSize;
                camera = orthographicCamera;
                // An orthographic camera shows viewSize regardless of distance, so distance only
                // needs to keep the scene in front of the near plane.
                cameraDistance = viewRadius;
            }

            // The camera sits at z = cameraDistance + viewRadius looking down -Z. The near and far
            // planes therefore fall at z = viewRadius and z = -viewRadius, bracketing the sphere
            // around the origin. Scroll offsets are negated in the camera position.
            double layerDistance = cameraDistance  + viewRadius * 2;

            camera.NearPlaneDistance = cameraDistance;
            camera.FarPlaneDistance = layerDistance;
            camera.Position = new Point3D(-xOffet, -yOffset, cameraDistance + viewRadius);
            camera.UpDirection = new Vector3D(0, 1, 0);
            camera.LookDirection = new Vector3D(0, 0, -1);

            return camera;
        }

        /// <summary>
        /// The order is required: the camera needs viewRadius, and the rotation extraction and
        /// final matrix need the new model transform.
        /// </summary>
        protected override void Calculate() {
            viewRadius = CalcViewRadius();
            modelTransform = CreateModelTransform();
            rotationOnlyTransform = MathUtils.CreateRotationTransform(modelTransform.Value);

            projectionCamera = CreateProjectionCamera();
            transformMatrix = modelTransform.Value * ProjectionCameraUtils.CreateCameraMatrix(projectionCamera, Viewport);
        }

        /// <summary>
        /// Half the box diagonal, which is the radius of a sphere enclosing the box. For example,
        /// extents 3, 4 and 12 give 13 * 0.5 = 6.5.
        /// </summary>
        protected virtual double CalcViewRadius() {
            return Math.Sqrt(width * width + height * height + depth * depth) * 0.5;
        }

        /// <summary>
        /// Uses the matrix from the last Calculate and drops the transformed Z.
        /// </summary>
        public Point Project(Point3D point) {
            Point3D transformd = transformMatrix.Transform(point);
            return new Point(transformd.X, transformd.Y);
        }
    }
}
