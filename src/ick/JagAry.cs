/*
 * Allocates y rows of x default-valued elements each as a jagged array.
 */
using UnityEngine;

namespace ick {
public static class JagAry {
    public static T[][] New<T>(int y, int x) {
        T[][] o = new T[y][];
        for(int n = 0; n < y; n++) o[n] = new T[x];
        return o;
    }
}// class JagAry
}// namespace
