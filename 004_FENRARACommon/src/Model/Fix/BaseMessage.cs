/*
 * Stores a message or component as a string-keyed dictionary of objects, where a repeating group
 * is kept under its group name as an IList whose elements are Dictionary<string, Object> entries.
 * The group methods check the key with HasGroup, cast the stored value to IList, and return null,
 * 0 or false instead of throwing when the key is absent, the value is not a list or an index is
 * out of range. Get and Put wrap plain keyed reads and writes, with Get mapping a missing key to
 * null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FENRARA.Common.Model.Fix
{
    /// <summary>
    /// 消息或者组件的基类
    /// </summary>
    public class BaseMessage : Dictionary<string, Object>
    {
        #region Group操作 //

        /// <summary>
        /// 判断是否包含指定Group
        /// </summary>
        /// <param name="groupName">Group名称</param>
        /// <returns>是否包含</returns>
        public bool HasGroup(string groupName)
        {
            // Any key counts here, including one that holds a plain value rather than a list, and
            // a null name makes the underlying Dictionary throw ArgumentNullException.
            return ContainsKey(groupName);
        }

        /// <summary>
        /// 获得指定Group
        /// </summary>
        /// <param name="index">下标,从0开始</param>
        /// <param name="groupName">Group名称</param>
        /// <returns>指定的Group</returns>
        public Dictionary<string, Object> getGroup(int index, string groupName)
        {
            if (index < 0)
                return null;

            if (HasGroup(groupName) == false)
                return null;

            // A key holding a non-list value gives null, and so does an element that is not a
            // Dictionary<string, Object>. Example: with two entries stored, index 1 returns the
            // second and index 2 returns null.
            IList list = this[groupName] as IList;
            if (list == null)
                return null;

            if (index >= list.Count)
                return null;

            return list[index] as Dictionary<string, Object>;
        }

        /// <summary>
        /// 获得指定Group的数量
        /// </summary>
        /// <param name="groupName">Group名称</param>
        /// <returns>指定Group的数量</returns>
        public int GetGroupCount(string groupName)
        {
            int count = 0;
            if (HasGroup(groupName) == false)
                return 0;

            IList list = this[groupName] as IList;
            if (list != null)
            {
                count = list.Count;
            }

            return count;
        }

        /// <summary>
        /// 添加一个指定Group
        /// </summary>
        /// <param name="group">Group</param>
        /// <param name="groupName">Group名称</param>
        public void AddGroup(Dictionary<string, Object> group, string groupName)
        {
            // The first add under a name creates an ArrayList; if the name already holds a
            // non-list value, the cast below yields null and the group is dropped without error.
            if (HasGroup(groupName) == false)
                Add(groupName, new ArrayList());

            IList list = this[groupName] as IList;
            if (list != null)
            {
                list.Add(group);
            };
        }

        /// <summary>
        /// 移除一个指定Group
        /// </summary>
        /// <param name="group">Group</param>
        /// <param name="groupName">Group名称</param>
        /// <returns>移除是否成功</returns>
        public bool RemoveGroup(Dictionary<string, Object> group, string groupName)
        {
            // Stays true whenever the name exists, so the result does not tell whether the group
            // was actually found and removed.
            bool ret = true;

            if (HasGroup(groupName) == false)
                return false;

            IList list = this[groupName] as IList;
            if (list != null)
            {
                // IList.Remove drops only the first element equal to group, which for dictionaries
                // means the same instance.
                list.Remove(group);
            };

            return ret;
        }

        /// <summary>
        /// 移除一个指定Group
        /// </summary>
        /// <param name="index">该group位于指定Group列表中的下标</param>
        /// <param name="groupName">Group的名称</param>
        /// <returns>移除的Group</returns>
        public Dictionary<string, Object> RemoveGroup(int index, string groupName)
        {
            if (index < 0)
                return null;

            if (HasGroup(groupName) == false)
                return null;

            IList list = this[groupName] as IList;
            if (list == null)
                return null;

            if (index >= list.Count)
                return null;

            Dictionary<string, Object> val = list[index] as Dictionary<string, Object>;
            if (val != null)
            {
                // Removal is by value, not by index: Remove deletes the first equal element, so
                // with [A, B, A] and index 2 the entry at position 0 is removed and A is returned.
                // A non-dictionary element is left in place and null is returned.
                list.Remove(val);
            }

            return val;
        }

        /// <summary>
        /// 获得一个指定Group的列表
        /// </summary>
        /// <param name="groupName">group名称</param>
        /// <returns>指定Group的列表</returns>
        public IEnumerator GetAllGroup(string groupName)
        {
            if (HasGroup(groupName) == false)
                return null;

            IList list = this[groupName] as IList;
            if (list != null)
            {
                // The enumerator reads the live list, so adding or removing groups under this name
                // during enumeration makes MoveNext throw InvalidOperationException.
                return list.GetEnumerator();
            }

            return null;
        }

        #endregion

        #region 存取值 //

        /// <summary>
        /// 根据key获得值
        /// </summary>
        /// <param name="str">key</param>
        /// <returns>key对应的值</returns>
        public Object Get(string str)
        {
            Object ret = null;
            // A missing key and a key stored with null both return null.
            if (ContainsKey(str))
            {
                ret = this[str];
            }
            return ret;
        }

        /// <summary>
        /// 置值
        /// </summary>
        /// <param name="str">key</param>
        /// <param name="o">待存的值</param>
        public void Put(string str, Object o)
        {
            // An existing value is replaced and a new key is added, the same effect as assigning
            // through the indexer.
            if (ContainsKey(str))
            {
                this[str] = o; //update
            }
            else
            {
                Add(str, o); //new
            }
        }

        #endregion
    }
}
