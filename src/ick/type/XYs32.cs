/*
 * Integer 2D point with component-wise addition, subtraction and equality; FmtCsv uses x as the
 * column and y as the row.
 */
using System;

namespace ick.type {
    [Serializable]
    public struct XYs32 {
        public int x;
        public int y;
        public XYs32(int x, int y) {
            this.x = x;
            this.y = y;
        }
        public void Set(int x, int y) {
            this.x = x;
            this.y = y;
        }

        public static XYs32 operator +(XYs32 c0, XYs32 c1) {
            return new XYs32(c0.x + c1.x, c0.y + c1.y);
        }
        public static XYs32 operator -(XYs32 c0, XYs32 c1) {
            return new XYs32(c0.x - c1.x, c0.y - c1.y);
        }
        /// <summary>
        /// Equality needs both coordinates to match, so (1,2) equals (1,2) but not (2,1).
        /// </summary>
        public static Boolean operator ==(XYs32 c0, XYs32 c1) {
            return (c0.x == c1.x && c0.y == c1.y);
        }
        public static Boolean operator !=(XYs32 c0, XYs32 c1) {
            return !(c0 == c1);
        }
    }
}
