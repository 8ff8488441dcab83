/*
 * Resizes one object by pointer travel: the constructor records the object's size and the pointer
 * position at the start, and each MouseMove sets the size to that start size plus the distance
 * moved, clamped to the object's limits.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgData;
using System.Windows.Media.Media3D;
using DevExpress.AgCore;

namespace DevExpress.AgDataGrid.Internal {
    public class ResizingController {
        IResizableObject resizableObject;
        double startPosition;
        double startObjectSize;

        public ResizingController(IResizableObject resizableObject, double startPosition) {
            this.resizableObject = resizableObject;
            this.startObjectSize = resizableObject.Size;
            this.startPosition = startPosition;
        }
        public IResizableObject ResizableObject { get { return resizableObject; } }
        public double StartPosition { get { return startPosition; } }
        public double StartObjectSize { get { return startObjectSize; } }

        /// <summary>
        /// Start size 100 at position 50 and a move to 30 gives 80; a result below MinSize becomes
        /// MinSize, and MaxSize caps it only when MaxSize is positive.
        /// </summary>
        public void MouseMove(double moveTo) {
            double newSize = StartObjectSize + moveTo - startPosition;
            if(newSize < resizableObject.MinSize) newSize = resizableObject.MinSize;
            if(resizableObject.MaxSize > 0 && newSize > resizableObject.MaxSize) newSize = resizableObject.MaxSize;
            ResizableObject.Size = newSize;
        }
    }
}
