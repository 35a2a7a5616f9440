/*
 * Builds and keeps a list of child GameObjects under this object, creating each one through a
 * factory delegate, a cloned source object or a resource path, and destroying them immediately
 * when the list shrinks. InitItems resizes the list to an exact count, can keep existing items,
 * and can give each item an Index component holding its list position and refresh its widget
 * collider. The SetItem family instead appends items loaded from a resource path, and
 * SetItem(path, scale, diff) adds or removes from the end. InitItems, the SetItem variants and
 * DestroyItem call UIGrid.Reposition when Reposition is set, so a UIGrid must then sit on the same
 * GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;

public class AddItem : MonoBehaviour
{
    /// <summary>
    /// InitItems sets this to the requested count and DestroyAllItem resets it to 0; SetItem(path,
    /// scale) appends this many items and SetLayer walks this many list entries.
    /// </summary>
    public int ItemCount;            // 총 아이템 갯수
    public float Interval;           // 아이템 사이즈
    /// <summary>
    /// When true, the list-changing methods call Reposition on this GameObject's UIGrid, which must
    /// then exist.
    /// </summary>
    public bool Reposition;          // 아이템 포지션 재구성 여부

    /// <summary>
    /// Created lazily by the first InitItems or SetItem call and null until then, which
    /// DestroyAllItem tolerates.
    /// </summary>
    private List<GameObject> m_listItem;    // 아이템 리스트

    /// <summary>
    /// 아이템 리스트 생성 함수입니다.
    /// </summary>
    /// <param name="itemCount"> 아이템 카운트 </param>
    /// <param name="factory"> 아이템 생성 팩토리 함수입니다 (리소스 매니저를 통해 만듭니다) </param>
    /// <param name="scale"> 아이템 스케일을 설정합니다 </param>
    /// <param name="addIndexObject"> 아이템에 인덱스를 추가시킬지 설정합니다 </param>
    /// <param name="updateCollider"> 아이템에 컬라이더를 추가시킬지 설정합니다 </param>
    public List<GameObject> InitItems(int itemCount,
        ItemFactory factory, Vector3 scale,
        bool addIndexObject = false, bool updateCollider = true,
        bool preserveOld = false)
    {
        // 아이템 지우기
        if (!preserveOld)
        {
            // Clearing first makes initial 0 below, so the whole list is rebuilt from the factory;
            // with preserveOld the existing items stay and only the difference is created or
            // destroyed.
            DestroyAllItem();
        }

        // 기존 아이템 보존
        var initial = 0;
        if (m_listItem == null)
        {
            m_listItem = new List<GameObject>(itemCount);
        }
        else
        {
            initial = m_listItem.Count;
            // Capacity may never go below Count, since List<T> throws in that case; Max keeps 5
            // preserved items valid even when itemCount is 3.
            m_listItem.Capacity = Mathf.Max(m_listItem.Count, itemCount);
        }

        // 아이템을 추가할건지, 삭제할건지?
        if (itemCount < initial)
        {
            // 아이템 카운트가 초기 카운트 값보다 적으면 여분을 지운다.
            for (var i = itemCount; i < initial; ++i)
            {
                // Example: 5 preserved items and itemCount 3 destroy indices 3 and 4, then
                // RemoveRange(3, 2) drops their destroyed entries.
                DestroyImmediate(m_listItem[i]);
            }
            m_listItem.RemoveRange(itemCount, initial - itemCount);
        }
        else if (initial < itemCount)
        {
            // 아이템이 모자랄 경우 아이템카운트 까지 추가시킨다.
            for (var i = initial; i < itemCount; ++i)
            {
                // Example: 5 preserved items and itemCount 7 call the factory twice, filling
                // indices 5 and 6.
                var item = factory();
                item.transform.parent = transform;
                item.transform.localPosition = Vector3.zero;  // 포지션 보정은 grid에서 한다.
                item.transform.localScale = scale;
                item.SetActive(true);
                m_listItem.Add(item);
            }
        }

        // This pass covers every item in the list, preserved ones included, so with addIndexObject
        // each Index.Value equals its current list position.
        if (addIndexObject || updateCollider)
        {
            // 양쪽전부 초기화 시킨다.
            for (var i = 0; i < m_listItem.Count; i++)
            {
                if (addIndexObject)
                {
                    SetIndex(m_listItem[i], i);
                }
                if (updateCollider)
                {
                    NGUITools.UpdateWidgetCollider(m_listItem[i], true);
                }
            }
        }

        // 초기화 시킨다.
        if (Reposition)
        {
            gameObject.GetComponent<UIGrid>().Reposition();
        }

        // Set at the end, so after a shrink or a grow ItemCount matches the list length.
        this.ItemCount = itemCount;
        return m_listItem;
    }

    /// <summary>
    /// 아이템 리스트 생성 함수 (소스 게임오브젝트로 부터 생성)
    /// </summary>
    public List<GameObject> InitItems(int itemCount,
        GameObject source, Vector3 scale,
        bool addIndexObject = false, bool updateCollider = true,
        bool preserveOld = false)
    {
        // Each factory call clones source with Instantiate, so source itself is never added to the
        // list.
        var factory = new ItemFactory(() => Instantiate(source));
        return InitItems(itemCount, factory, scale,
            addIndexObject, updateCollider, preserveOld);
    }

    /// <summary>
    /// 아이템 리스트 생성 함수 (프리팹에서 리소스 매니저를 통해 가져오기)
    /// </summary>
    public List<GameObject> InitItems(int itemCount,
        string prefabPath, Vector3 scale,
        bool addIndexObject = false, bool updateCollider = true,
        bool preserveOld = false)
    {
        // The resource is loaded once per item, and a result that is not a GameObject becomes null
        // through the as cast.
        var factory = new ItemFactory(() =>
            ResManager.Instance.Load(prefabPath) as GameObject);
        return InitItems(itemCount, factory, scale,
            addIndexObject, updateCollider, preserveOld);
    }

    /// <summary>
    /// 게임 오브젝트에 리스트 인덱스를 추가합니다.
    /// </summary>
    public static Index SetIndex(GameObject go, int index)
    {
        // Reuses an existing Index component, so repeated calls on the same item overwrite Value
        // instead of adding a second component.
        var index2 = go.GetComponent<Index>() ?? go.AddComponent<Index>();
        index2.Value = index;
        return index2;
    }

    /// <summary>
    /// 게임 오브젝트에 리스트 인덱스, 부가 정보를 추가합니다.
    /// </summary>
    public static Index SetIndex(GameObject go, int index, object extra)
    {
        var index2 = go.GetComponent<Index>() ?? go.AddComponent<Index>();
        index2.Value = index;
        index2.Extra = extra;
        return index2;
    }

    /// <summary>
    /// Appends ItemCount new items to whatever the list already holds, without clearing it or
    /// changing ItemCount, and refreshes each item's BoxCollider through NGUITools.
    /// </summary>
    public List<GameObject> SetItem(string strPrefabPath, Vector3 vecScale)
    {
        if (m_listItem == null)
            m_listItem = new List<GameObject>();

        for (int i = 0; i < ItemCount; i++)
        {
            GameObject prefab = ResManager.Instance.Load(strPrefabPath) as GameObject;
            prefab.transform.parent = gameObject.transform;
            prefab.transform.localScale = vecScale;

            BoxCollider box = prefab.GetComponent<BoxCollider>();
            NGUITools.UpdateWidgetCollider(box, true);

            m_listItem.Add(prefab);
        }

        if (Reposition)
        {
            gameObject.GetComponent<UIGrid>().Reposition();
        }

        return m_listItem;
    }

    /// <summary>
    /// Sets ItemCount first so the two-argument SetItem appends exactly itemCount items.
    /// </summary>
    public List<GameObject> SetItem(int itemCount,
                                    string strPrefabPath, Vector3 vecScale)
    {
        ItemCount = itemCount;
        return SetItem(strPrefabPath, vecScale);
    }

    public List<GameObject> SetItem(string strPrefabPath)
    {
        return SetItem(strPrefabPath, Vector3.one);
    }

    public List<GameObject> SetItem(int itemCount, string strPrefabPath)
    {
        return SetItem(itemCount, strPrefabPath, Vector3.one);
    }

    public List<GameObject> InitItems(int itemCount, GameObject source)
    {
        return InitItems(itemCount, source, Vector3.one);
    }

    /// <summary>
    /// Changes the list length by diff: a negative value removes from the end, a positive one
    /// appends, and zero changes nothing but the optional reposition; ItemCount is left unchanged.
    /// </summary>
    public List<GameObject> SetItem(string strPrefabPath, Vector3 vecScale, int diff)
    {
        if (m_listItem == null)
            m_listItem = new List<GameObject>();

        int state = m_listItem.Count;
        if (diff < 0)
        {
            // Destroys and removes the last -diff items. With a count of 5 and a diff of -2,
            // indices 4 and 3 are removed.
            for (int i = state - 1; i >= Mathf.Max(0, state + diff); i--)
            {
                // Mathf.Max clamps the lower bound at 0, so a count of 2 with diff -5 removes
                // indices 1 and 0 and then stops.
                DestroyImmediate(m_listItem[i]);
                m_listItem.RemoveAt(i);
            }

        }
        else if (diff > 0)
        {
            for (int i = state; i < state + diff; i++)
            {
                GameObject prefab = ResManager.Instance.Load(strPrefabPath) as GameObject;
                prefab.transform.parent = gameObject.transform;
                prefab.transform.localScale = vecScale;

                BoxCollider box = prefab.GetComponent<BoxCollider>();
                NGUITools.UpdateWidgetCollider(box, true);

                m_listItem.Add(prefab);
            }
        }

        if (Reposition)
        {
            gameObject.GetComponent<UIGrid>().Reposition();
        }

        return m_listItem;
    }

    /// <summary>
    /// Appends size items the same way as SetItem, but takes the count as an argument and leaves
    /// ItemCount untouched.
    /// </summary>
    public List<GameObject> SetItemT(string strPrefabPath, Vector3 vecScale, int size)
    {
        if (m_listItem == null)
            m_listItem = new List<GameObject>();

        for (int i = 0; i < size; i++)
        {
            GameObject prefab = ResManager.Instance.Load(strPrefabPath) as GameObject;
            prefab.transform.parent = this.gameObject.transform;
            prefab.transform.localScale = vecScale;

            BoxCollider box = prefab.GetComponent<BoxCollider>();
            NGUITools.UpdateWidgetCollider(box, true);

            m_listItem.Add(prefab);
        }

        if (Reposition)
        {
            gameObject.GetComponent<UIGrid>().Reposition();
        }

        return m_listItem;
    }

    /// <summary>
    /// Walks the first ItemCount entries, so ItemCount must not exceed the list length or the
    /// indexing throws.
    /// </summary>
    public void SetLayer(LAYERS eLayer)
    {
        for (int i = 0; i < ItemCount; i++)
        {
            m_listItem[i].layer = (int)eLayer;
        }
    }

    /// <summary>
    /// Later items shift down one position, but their Index components keep the old values until
    /// InitItems renumbers them with addIndexObject.
    /// </summary>
    public void DestroyItem(int nIndex)
    {
        GameObject.DestroyImmediate(m_listItem[nIndex]);

        m_listItem.RemoveAt(nIndex);

        if (Reposition)
        {
            gameObject.GetComponent<UIGrid>().Reposition();
        }
    }

    /// <summary>
    /// 아이템을 죄다 삭제
    /// </summary>
    public void DestroyAllItem()
    {
        // Does nothing when no list was ever created; otherwise every item is destroyed
        // immediately, the list is emptied and ItemCount is reset to 0, with no grid reposition.
        if (m_listItem != null)
        {
            for (var i = 0; i < m_listItem.Count; i++)
            {
                GameObject.DestroyImmediate(m_listItem[i]);
            }
            m_listItem.Clear();
            this.ItemCount = 0;
        }
    }

    #region Types

    /// <summary>
    /// 게임 오브젝트 인덱스 & 데이터 홀더
    /// </summary>
    public sealed class Index : MonoBehaviour
    {
        /// <summary>
        /// The list position written by SetIndex, which the implicit int conversion returns.
        /// </summary>
        public int Value;
        public object Extra;

        public static implicit operator int(Index @this)
        {
            return @this.Value;
        }
    }

    /// <summary>
    /// Called once for each item InitItems creates; the returned object is reparented under this
    /// GameObject.
    /// </summary>
    public delegate GameObject ItemFactory();

    #endregion
}
