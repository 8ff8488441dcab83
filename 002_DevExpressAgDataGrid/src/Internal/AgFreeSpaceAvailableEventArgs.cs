/*
 * Immutable event data set once in the constructor: the final arranged size and one amount of
 * available space, both read through properties.
 */
using System;
using System.Windows;

namespace DevExpress.AgDataGrid.Internal { 
    public class AgFreeSpaceAvailableEventArgs : EventArgs {
        Size finalSize;
        double sizeAvailable;

        public AgFreeSpaceAvailableEventArgs(Size finalSize, double sizeAvailable) {
            this.finalSize = finalSize;
            this.sizeAvailable = sizeAvailable;
        }

        public Size FinalSize { get { return this.finalSize; } }
        public double SizeAvailable { get { return this.sizeAvailable; } }
    }
}
