/*
 * Declares storage for EPuap mailboxes. Unlike the document contracts, it lists all mailboxes with
 * no taxpayer filter, and it can look a mailbox up by its address string or by id.
 */
using System.Collections.Generic; 
using quabeRia.Entities; 
 
namespace quabeRia.DataAccess.Contracts 
{ 
    public interface IEPuapMailboxRepository 
    { 
        void AddEPuapMailbox(EPuapMailbox ePuapMailbox); 
        void UpdateEPuapMailbox(EPuapMailbox ePuapMailbox); 
        void DeleteEPuapMailbox(int id); 
 
        List<EPuapMailbox> GetAllEPuapMailbox(); 
 
        EPuapMailbox GetEPuapMailboxByAddress(string address); 
        EPuapMailbox GetEPuapMailboxById(int id); 
    } 
}
