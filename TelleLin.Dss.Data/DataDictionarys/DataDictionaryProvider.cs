/*
 * Wraps one shared BaseRepository<DataDictionary> to list, add, edit, fetch, soft-delete and
 * duplicate-check data dictionary entries. Deleting only sets RecordIsDelete, and the list and
 * duplicate queries filter on that flag, so deleted rows stay in the table but drop out of
 * results. Because whereLambda lives on the shared repository, GetDataDictionaryList rebuilds it
 * on every call.
 */
namespace TelleLin.Dss.Data.DataDictionarys
{
    using System.Linq;
    using Db;
    public class DataDictionaryProvider
    {
        /// <summary>
        /// One repository is shared by all calls on this provider; each list query starts its
        /// whereLambda list afresh.
        /// </summary>
        private BaseRepository<DataDictionary> repository = new BaseRepository<DataDictionary>();
        /// <summary>
        /// 查询数据字典列表
        /// </summary>
        /// <returns></returns>
        public IQueryable<DataDictionary> GetDataDictionaryList(DataDictionary dic)
        {
            // Without clearing, conditions left from the previous call on this shared repository
            // would still be applied.
            repository.whereLambda.Clear();
            if (!string.IsNullOrEmpty(dic.DDName))
            {
                repository.whereLambda.Add(d => d.DDName.Contains(dic.DDName));
            }
            if (!string.IsNullOrEmpty(dic.DDType))
            {
                repository.whereLambda.Add(d => d.DDType == dic.DDType);
            }
            if (!string.IsNullOrEmpty(dic.DDCode))
            {
                repository.whereLambda.Add(d => d.DDCode == dic.DDCode);
            }
            repository.whereLambda.Add(d => d.RecordIsDelete == false);
            // The lambdas capture dic, so changing its fields before the returned IQueryable is
            // enumerated changes the filter.
            return repository.FindList<int>(100000, repository.whereLambda, d => d.Id, false);
        }

        /// <summary>
        /// 增加数据字典
        /// </summary>
        /// <returns></returns>
        public bool AddDataDictionary(DataDictionary dic)
        {
            try
            {
               
                // A null result from Add and any exception both give false, so callers cannot tell
                // them apart.
                if (repository.Add(dic)!=null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
                
            }
            catch (System.Exception)
            {

                return false;
            }
        }


        /// <summary>
        /// 修改数据字典
        /// </summary>
        /// <returns></returns>
        public bool EditDataDictionary(DataDictionary dic)
        {
            return repository.Update(dic);
        }

        /// <summary>
        /// 查询单个数据字典
        /// </summary>
        /// <returns></returns>
        public DataDictionary GetDataDictionary(int id)
        {
            return repository.GetEntity(id);
        }


        /// <summary>
        /// 删除记录
        /// </summary>
        /// <returns></returns>
        public bool DelDataDictionary(int id)
        {
            var dd = repository.Find(a => a.Id == id);
            // This is a soft delete: the row is kept and marked, then saved through Update.
            dd.RecordIsDelete = true;
            return repository.Update(dd);
        }

        /// <summary>
        /// 判断是否存在重复的数据字典
        /// </summary>
        /// <returns></returns>
        public bool DataDictionaryISExist(DataDictionary dic)
        {
            //当类型code为空，只判断类型和类型名称是否重复
            if (string.IsNullOrEmpty(dic.DDCode))
            {
                // Example: with an undeleted row of type A, name X and code 1, a new entry A/X
                // with no code counts as a duplicate, while A/X with code 2 does not.
                return repository.Exist(d => d.DDType == dic.DDType && d.DDName==dic.DDName && d.RecordIsDelete == false);
            }
            

            //当类型code不为空，只判断类型和类型名称和类型code是否重复
            return repository.Exist(d => d.DDType == dic.DDType && d.DDName == dic.DDName && d.DDCode==dic.DDCode && d.RecordIsDelete == false);
           
        }
    }


}
