/*
 * Reads configuration parameters by key: one as an untyped object, several as a key-to-value
 * dictionary or a plain list of values.
 */
using DAL.TelleTor.ApplicationContext;
using SharedKernel.Global.Entities;
using System;
using System.Collections.Generic;

namespace DAL.TelleTor.IRepositories
{
    public interface IConfigParametersRepo
    {
        public object GetConfigParameterValueByKey(string key);

        public Dictionary<string, string> GetByIdz(List<string> configKeys);

        public   List<String> GetConfigValueLstByIdz(List<string> configKeys);

 
    }
}
