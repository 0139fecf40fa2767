/*
 * Moves tax declarations between folders. Each state-changing method loads a declaration by id
 * from the repository, checks which folder it is in, rewrites its folder and related fields, and
 * saves it back. The main path runs from Imported through Sign to Signed, through Send to Sent,
 * and through GetDeliveryNote to Configmed or Error; a Configmed declaration can then go to
 * Archive. The bin methods and the Imported methods move declarations outside that path. Send and
 * GetDeliveryNote hand the declaration to the finance department proxy, and Send checks the
 * license first.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using quabeRia.Common;
using quabeRia.DataAccess.Contracts;
using quabeRia.Entities;
using quabeRia.FinancialDepartmentProxy;
using quabeRia.TaxDeclarationFormContracts;

namespace quabeRia.Model
{
	/// <summary>
	/// Obłusga operacji na deklaracjach
	/// </summary>
	public class TaxDeclarationController : ITaxDeclarationController
	{
		private readonly ITaxDeclarationRepository _repository;
		private readonly IDigitalSignatureProvider _digitalSignatureService;
		private readonly ITaxDeclarationConstructor _taxDeclarationConstructor;
		private readonly IFinanceDepartmentProxy _financeDepartmentProxy;
		private readonly ILicenseManager _licenseManager;

		/// <summary>
		/// All five collaborators are required. A null one fails at construction with an
		/// ArgumentNullException that names it, so no other method has to check the fields.
		/// </summary>
		public TaxDeclarationController(
			ITaxDeclarationRepository repository,
			IDigitalSignatureProvider digitalSignatureService,
			ITaxDeclarationConstructor taxDeclarationConstructor,
			IFinanceDepartmentProxy financeDepartmentProxy,
			ILicenseManager licenseManager)
		{
			if (repository == null) throw new ArgumentNullException("repository");
			if (digitalSignatureService == null) throw new ArgumentNullException("digitalSignatureService");
			if (taxDeclarationConstructor == null) throw new ArgumentNullException("taxDeclarationConstructor");
			if (financeDepartmentProxy == null) throw new ArgumentNullException("financeDepartmentProxy");
			if (licenseManager == null) throw new ArgumentNullException("licenseManager");
			_repository = repository;
			_digitalSignatureService = digitalSignatureService;
			_taxDeclarationConstructor = taxDeclarationConstructor;
			_financeDepartmentProxy = financeDepartmentProxy;
			_licenseManager = licenseManager;
		}

		public List<TaxDeclarationSummary> GetTaxDeclarationSummariesFromFolder(Folder folder, TaxPayer taxPayer)
		{
			return _repository.GetTaxDeclarationsFromFolder(folder, taxPayer);
		}

		public TaxDeclaration CreateTaxDeclaration(ITaxDeclarationForm taxDeclarationForm, string customName, TaxPayer taxPayer)
		{
			// The built declaration gets the payer's Id before it is added, and the instance
			// passed to AddTaxDeclaration is the one returned. A null taxPayer throws only after
			// the declaration has been constructed.
			var td = _taxDeclarationConstructor.ConstructTaxDeclaration(taxDeclarationForm, customName);
			td.TaxPayerID = taxPayer.Id;
			_repository.AddTaxDeclaration(td);
			return td;
		}

		public void Sign(List<int> ids, X509Certificate2 certyficate, string pinCode, Common.IProgressReporter reporter)
		{
			// The two lists are filled in step, so result i from the signature provider belongs to
			// the declaration at index i. Every id is loaded and checked before any signing, so
			// one declaration outside Imported aborts the whole batch and nothing is updated.
			List<TaxDeclaration> tdList = new List<TaxDeclaration>(ids.Count);
			List<XmlDocument> documentList = new List<XmlDocument>(ids.Count);
			foreach (int id in ids)
			{
				TaxDeclaration td = _repository.GetTaxDeclarationById(id);
				if (td.Folder != Folder.Imported)
				{
					throw new Exception("Można podpisać deklarację tylko w folderze Szkice");
				}
				tdList.Add(td);
				documentList.Add(td.XmlTaxDeclaration);
			}
			List<byte[]> signedDocumentList = _digitalSignatureService.SignDocuments(documentList, certyficate, pinCode, reporter);

			// The loop is bounded by the number of signed results. For example, with three ids and
			// two results, only the first two declarations are updated and the third stays in
			// Imported.
			for(int i=0; i<signedDocumentList.Count; i++)
			{
				TaxDeclaration td = tdList[i];
				byte[] signedDocument = signedDocumentList[i];

				td.SignTaxDeclaration = signedDocument;
				// Each signed declaration stores its signature bytes, the signing time, the
				// certificate serial number and the subject name, and moves to Signed, which is
				// the only folder Send accepts.
				td.SignDate = DateTime.Now;
				td.Folder = Folder.Signed;
				td.CertyficateSerialNumber = certyficate.SerialNumber;
				td.SignerFullName = certyficate.SubjectName.Name;
				_repository.UpdateTaxDeclaration(td);
			}
		}

		public void Send(TaxDeclaration taxDeclaration)
		{
			#region security
			// The license is checked before the folder, so an unlicensed form type fails with
			// InvalidLicenseException even when the declaration is not signed.
			if (_licenseManager.GetLicensee() == null || !_licenseManager.IsFormTypeLicensed(taxDeclaration.TaxDeclarationType))
			{
				throw new InvalidLicenseException();
			}
			#endregion // security
			if (taxDeclaration.Folder != Folder.Signed)
			{
				throw new Exception("Można wysłać tylko podpisaną deklarację");
			}
			// The folder and SendDate change only after the proxy call returns; if sending throws,
			// the declaration stays in Signed.
			_financeDepartmentProxy.Send(taxDeclaration);
			taxDeclaration.Folder = Folder.Sent;
			taxDeclaration.SendDate = DateTime.Now;
			_repository.UpdateTaxDeclaration(taxDeclaration);
		}

		/// <summary>
		/// PreviousFolder records where the item came from so RestoreFromBin can put it back;
		/// moving to the bin twice overwrites it with Bin.
		/// </summary>
		public void MoveToBin(int id)
		{
			// No folder check is made, so a declaration in any folder can be binned.
			TaxDeclaration td = _repository.GetTaxDeclarationById(id);
			td.PreviousFolder = td.Folder;
			td.Folder = Folder.Bin;
			_repository.UpdateTaxDeclaration(td);
		}

		public void RestoreFromBin(int id)
		{
			TaxDeclaration td = _repository.GetTaxDeclarationById(id);

			// Clearing PreviousFolder after a restore means a second restore of the same id throws
			// here.
			if (!td.PreviousFolder.HasValue)
			{
				throw new ApplicationException("PreviousFile nie posiada wartości");
			}

			td.Folder = td.PreviousFolder.Value;
			td.PreviousFolder = null;

			_repository.UpdateTaxDeclaration(td);						
		}

		public void Delete(int id)
		{
			TaxDeclaration td = _repository.GetTaxDeclarationById(id);
			// Deletion requires an earlier MoveToBin.
			if (td.Folder != Folder.Bin)
			{
				throw new Exception("Można usunąć tylko deklarację z folderu 'Kosz'");
			}
			_repository.DeleteTaxDeclaration(id);
		}

		public void MoveToArchive(int id)
		{
			TaxDeclaration td = _repository.GetTaxDeclarationById(id);
			// Only a declaration in Configmed can be archived.
			if (td.Folder != Folder.Configmed)
			{
				throw new Exception("Można archiwizować tylko poprawne deklaracje z folderu 'Do zaimportowania'");
			}
			else
			{
				td.Folder = Folder.Archive;
				_repository.UpdateTaxDeclaration(td);
			}
		}

		public void MoveToDrafts(int id)
		{
			TaxDeclaration td = _repository.GetTaxDeclarationById(id);
			if (td.Folder != Folder.Imported)
			{
				throw new Exception("Można archiwizować tylko poprawne deklaracje z folderu 'Do zaimportowania'");
			}
			else
			{
				td.Folder = Folder.Drafts;
				_repository.UpdateTaxDeclaration(td);
			}
		}

		public void MoveToImported(int id)
		{
			TaxDeclaration td = _repository.GetTaxDeclarationById(id);
			// Accepts Error, Drafts and Signed. Signature, sending, delivery and status data are
			// reset, and StatusNumber goes back to 0, so the declaration can be signed again.
			// ImportDate is left unchanged.
			if (td.Folder != Folder.Error && td.Folder != Folder.Drafts && td.Folder != Folder.Signed)
			{
				throw new Exception("Można importować tylko deklaracje z folderu 'Archiwum' i 'Do odzyskania'");
			}

			td.Folder = Folder.Imported;
			td.CertyficateSerialNumber = null;
			td.ConfirmDate = null;
			td.DeliveryNote = null;
			td.ReferenceNumber = null;
			td.SendDate = null;
			td.SignDate = null;
			td.SignerFullName = null;
			td.SignTaxDeclaration = null;
			td.StatusDescription = null;
			td.StatusNumber = 0;		

			_repository.UpdateTaxDeclaration(td);
		}

		public void CopyToImported(int id)
		{
			TaxDeclaration td = _repository.GetTaxDeclarationById(id);
			// Accepts Configmed, Signed and Archive. It applies the same reset as MoveToImported,
			// also stamps a new ImportDate, and passes the changed instance to AddTaxDeclaration
			// instead of UpdateTaxDeclaration.
			if (td.Folder != Folder.Configmed && td.Folder != Folder.Signed && td.Folder != Folder.Archive)
			{
				throw new Exception("Można importować tylko deklaracje z folderu 'Archiwum', 'Do wysłania' i 'Odrzucone'");
			}

			td.Folder = Folder.Imported;
			td.CertyficateSerialNumber = null;
			td.ImportDate = DateTime.Now;
			td.ConfirmDate = null;
			td.DeliveryNote = null;
			td.ReferenceNumber = null;
			td.SendDate = null;
			td.SignDate = null;
			td.SignerFullName = null;
			td.SignTaxDeclaration = null;
			td.StatusDescription = null;
			td.StatusNumber = 0;		

			_repository.AddTaxDeclaration(td);
		}

		public TaxDeclaration GetDeliveryNote(int id)
		{
			TaxDeclaration td = _repository.GetTaxDeclarationById(id);
			if (td.Folder != Folder.Sent)
			{
				throw new Exception("Można otrzymac UPO tylko deklaracji z folderu 'Wysłane'");
			}

			// The status is read from td right after CheckStatus, so the proxy must set
			// StatusNumber on this same object. A value of 200 moves it to Configmed with a
			// confirm date; 100, 101 or anything from 400 up moves it to Error. Any other value,
			// such as 300, leaves it in Sent to be checked again, and it is saved in every case.
			_financeDepartmentProxy.CheckStatus(td);
			if (td.StatusNumber == 200) // poprawnie przeslana
			{
				td.Folder = Folder.Configmed; // przenosi do z folderu Wysłane do folderu Poprawne
				td.ConfirmDate = DateTime.Now;
			}
			else if (
				td.StatusNumber >= 400 ||
				td.StatusNumber == 100 ||
				td.StatusNumber == 101
				)
			{
				td.Folder = Folder.Error; // przenosi do z folderu Wysłane do folderu Bledne
			}

			_repository.UpdateTaxDeclaration(td);
			return td;
		}

		public TaxDeclarationSummary GetTaxDeclarationSummaryById(int id)
		{
			return _repository.GetTaxDeclarationById(id);
		}

		public TaxDeclaration GetTaxDeclarationById(int id)
		{
			return _repository.GetTaxDeclarationById(id);
		}

		public Dictionary<Folder, int> GetTaxDeclarationCountInFolders(TaxPayer taxPayer)
		{
			return _repository.GetTaxDeclarationCountInFolders(taxPayer);
		}		
	}
}
