using Library.DesignPattern;
using UnityEngine;

/// <summary>
/// Prefabファクトリクラス
/// </summary>
[AddComponentMenu("Scripts/Manager/PrefabFactory")]
public class cPrefabFactory : IFactory<GameObject, GameObject>
{
    /// <summary>
    /// オブジェクトを生成
    /// </summary>
    /// <param name="rtti"></param>
    /// <returns></returns>
    public GameObject Create(GameObject rtti)
    {
        if (rtti == null) { return null; }
        GameObject obj = Object.Instantiate(rtti);

        return obj;
    }
    /// <summary>
    /// オブジェクトを生成
    /// </summary>
    /// <param name="rtti"></param>
    /// <param name="pos"></param>
    /// <param name="rotate"></param>
    /// <returns></returns>
    public GameObject Create(GameObject rtti, Vector3 pos, Quaternion rotate)
    {
        if (rtti == null) { return null; }
        GameObject obj = Object.Instantiate(rtti, pos, rotate) as GameObject;

        return obj;
    }
    /// <summary>
    /// オブジェクトを生成
    /// </summary>
    /// <param name="rtti"></param>
    /// <param name="remainTime">生存時間</param>
    /// <returns></returns>
    public GameObject Create(GameObject rtti, float remainTime)
    {
        GameObject result = Create(rtti);

        if (result == null) { return null; }

        Object.Destroy(result, remainTime);

        return result;
    }
    /// <summary>
    /// オブジェクトを生成
    /// </summary>
    /// <param name="rtti"></param>
    /// <param name="pos"></param>
    /// <param name="rotate"></param>
    /// <param name="remainTime">生存時間</param>
    /// <returns></returns>
    public GameObject Create(GameObject rtti, Vector3 pos, Quaternion rotate, float remainTime)
    {
        GameObject result = Create(rtti, pos, rotate);

        if (result == null) { return null; }

        Object.Destroy(result, remainTime);

        return result;
    }
    /// <summary>
    /// オブジェクトを生成
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="comp"></param>
    /// <returns></returns>
    public T Create<T>(T comp) where T : Component
    {
        return Create(comp.gameObject).GetComponent<T>();
    }
    /// <summary>
    /// オブジェクトを生成
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="comp"></param>
    /// <param name="pos"></param>
    /// <param name="rotate"></param>
    /// <returns></returns>
    public T Create<T>(T comp, Vector3 pos, Quaternion rotate) where T : Component
    {
        return Create(comp.gameObject, pos, rotate).GetComponent<T>();
    }
    /// <summary>
    /// オブジェクトを生成
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="comp"></param>
    /// <param name="remainTime">生存時間</param>
    /// <returns></returns>
    public T Create<T>(T comp, float remainTime) where T : Component
    {
        return Create(comp.gameObject, remainTime).GetComponent<T>();
    }
    /// <summary>
    /// オブジェクトを生成
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="comp"></param>
    /// <param name="pos"></param>
    /// <param name="rotate"></param>
    /// <param name="remainTime">生存時間</param>
    /// <returns></returns>
    public T Create<T>(T comp, Vector3 pos, Quaternion rotate, float remainTime) where T : Component
    {
        return Create(comp.gameObject, pos, rotate, remainTime).GetComponent<T>();
    }
    /// <summary>
    /// オブジェクトを生存時間を指定して削除
    /// </summary>
    /// <param name="rtti"></param>
    /// <param name="remainTime">生存時間</param>
    public void Destroy(ref GameObject rtti, float remainTime)
    {
        //遅延削除
        if (rtti != null) { Object.Destroy(rtti, remainTime); }
        rtti = null;
    }
    /// <summary>
    /// オブジェクトを削除
    /// </summary>
    /// <param name="rtti"></param>
    public void Destroy(ref GameObject rtti)
    {
        //通常削除
        if (rtti != null) { Object.Destroy(rtti); }
        rtti = null;
    }
    /// <summary>
    /// オブジェクトを生存時間を指定して削除
    /// </summary>
    /// <param name="comp"></param>
    /// <param name="remainTime">生存時間</param>
    public void Destroy<T>(Component comp, float remainTime) where T : Component
    {
        //遅延削除
        if (comp != null) { Object.Destroy(comp.gameObject, remainTime); }
        comp = null;
    }
    /// <summary>
    /// オブジェクトを削除
    /// </summary>
    /// <param name="comp"></param>
    public void Destroy<T>(Component comp) where T : Component
    {
        //通常削除
        if (comp != null) { Object.Destroy(comp.gameObject); }
        comp = null;
    }
    /// <summary>
    /// allow_destroying_assets lets Unity destroy an asset itself rather than only a scene
    /// instance; keep false for instances.
    /// </summary>
    public void DestroyImmediate(ref GameObject rtti, bool allow_destroying_assets = false)
    {
        //通常削除
        if (rtti != null) { Object.DestroyImmediate(rtti, allow_destroying_assets); }
        rtti = null;
    }
    public void DestroyImmediate<T>(Component comp, bool allow_destroying_assets = false) where T : Component
    {
        //通常削除
        if (comp != null) { Object.DestroyImmediate(comp.gameObject, allow_destroying_assets); }
        comp = null;
    }
}
