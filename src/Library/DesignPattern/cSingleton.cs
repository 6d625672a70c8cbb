using UnityEngine;

/// <summary>
/// Unity Client Singleton Pattern
/// </summary>
/// <typeparam name="T">할당할 싱글톤 타입</typeparam>
namespace Library.DesignPattern
{
    /// <summary>
    /// The first read of Instance creates a new GameObject named after T and adds T to it, so this
    /// never searches the scene for an existing instance.
    /// </summary>
    public class cSingleton<T> : cMonoBehaviourEx where T : cMonoBehaviourEx
    {
        private static T m_pInstance;
        public static T Instance
        {
            get
            {
                // 없으면 오브젝트 생성
                if (m_pInstance == null)
                {
                    // 찾는 오브젝트는 없으니 인스톨을 하자
                    var Object = new GameObject(typeof(T).Name);

                    m_pInstance = Object.AddComponent<T>();
                }

                return m_pInstance;
            }
        }

        /// <summary>
        /// Returns false and destroys this component when another instance already holds the slot;
        /// this reads Instance, so a null slot is filled first.
        /// </summary>
        protected bool CheckInstance()
        {
            if (this == Instance)
                return true;

            Destroy(this);
            return false;
        }
    }
}
