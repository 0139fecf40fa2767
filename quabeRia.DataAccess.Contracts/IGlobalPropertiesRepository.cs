/*
 * Declares storage for named global properties. The nullable taxPayerId on listing and by-name
 * lookup lets a caller pass null instead of a real taxpayer id.
 */
using System.Collections.Generic;
using quabeRia.Entities;

namespace quabeRia.DataAccess.Contracts
{
    public interface IGlobalPropertiesRepository
    {
        void Add(GlobalProperty property);
        void Delete(int id);
        void Edit(GlobalProperty property);
        List<GlobalProperty> GetAll(int? taxPayerId);
        GlobalProperty GetGlobalPropertyById(int id);
        GlobalProperty GetGlobalPropertyPropertyByName(int? taxPayerId, string name);
    }
}
