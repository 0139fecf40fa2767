/*
 * Declares storage for people authorized to sign for a taxpayer. Besides create, read, update and
 * delete, a selected person is written with SetSelected and read back with GetSelected, both keyed
 * by taxpayer id.
 */
using System.Collections.Generic;
using quabeRia.Entities;

namespace quabeRia.DataAccess.Contracts
{
    public interface ISigningAuthorizedPeopleRepository
    {
        void Add(SigningAuthorizedPerson person);
        void Delete(int id);
        void Edit(SigningAuthorizedPerson person);
        List<SigningAuthorizedPerson> GetAll(int taxPayerId);
        SigningAuthorizedPerson GetSelected(int taxPayerId);
        SigningAuthorizedPerson GetSigningAuthorizedPersonById(int id);
        void SetSelected(int taxPayerId, SigningAuthorizedPerson person);
    }
}
