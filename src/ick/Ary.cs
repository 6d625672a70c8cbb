/*
 * Array helpers that allocate arrays prefilled with fresh instances, fill or test every slot
 * against one value, and compare ulong arrays element by element.
 */
using System;
using UnityEngine;

namespace ick {
public static class Ary {
    public static T[] NewScriptableObject<T>(int x) where T : ScriptableObject {
        T[] o = new T[x];
        for(int n = 0; n < x; n++) {
            // CreateInstance runs once per slot, so each element is its own ScriptableObject and
            // no two share one.
            o[n] = ScriptableObject.CreateInstance<T>();
        }
        return o;
    }

    static public Boolean IsEqual(ulong[] ary0, ulong[] ary1) {
        // Arrays of different lengths are unequal before any element is read; two empty arrays
        // compare equal.
        if(ary0.Length != ary1.Length) return false;
        int num = ary0.Length;
        for(int i=0;i<num;i++) {
            if(ary0[i] != ary1[i]) return false;
        }
        return true;
    }
    public static T[] New<T>(int x) where T : new() {
        T[] o = new T[x];
        for (int n = 0; n < x; n++) {
            o[n] = new T();
        }
        return o;
    }
    public static T[,] New<T>(int y, int x) where T : new() {
        T[,] o = new T[y,x];
        for(int j=0; j < y; j++) {
            for(int i=0; i<x; i++) {
                o[j,i] = new T();
            }
        }
        return o;

    }
    static public void Fill<T>(T[] dst, T src ) {
        if(null == dst ) return; 
        for(int i=0; i < dst.Length;i++) {
            dst[i] = src;
        }
    }
    static public Boolean IsFill<T>(T[] src, T val) where T : class {
        for(int i=0; i < src.Length;i++) {
            // With T constrained to class, != here compares references, so two distinct objects
            // with equal contents make this return false.
            if(val != src[i]) return false;
        }
        return true;
    }
}// class Ary
}// namespace
