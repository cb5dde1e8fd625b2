/*
 * Lazily creates one T for each type argument the first time instance is read, and returns that
 * same object on every later read. The private constructor means Singleton itself is never
 * created; only its static member is used.
 */
using UnityEngine;

// Singletonを実装して、インスタンスを使いまわす
public class Singleton<T> where T : class, new()

{
    // 唯一のインスタンス化されたクラスへの参照。
    private static T obj;

    // 外部からの new クラス は不許可。
    private Singleton()
    {

    }

    public static T instance
    {
        get
        {
            if (obj == null)
            {
                obj = new T();
            }

            return obj;
        }
    }
}
