/*
 * Drives TaxDeclarationController over an in-memory repository and a gateway from the test
 * project. It checks where created declarations are stored, which folder moves are allowed, that
 * signing and sending are refused in the wrong state, and how a delivery note moves a sent
 * declaration. xUnit builds a new instance per test, so each test gets fresh objects. The helpers
 * write straight to the repository to put a declaration into a folder without going through the
 * controller's checks.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using quabeRia.Entities;
using quabeRia.eUslugiProxy;
using quabeRia.Model;
using Xunit;

namespace quabeRia.Tests
{
    public class TaxDeclarationControllerTests
    {
        private readonly TaxPayer taxPayer = new TaxPayer { Id = 7, Name = "Firma" };
        private readonly InMemoryTaxDeclarationRepository repository = new InMemoryTaxDeclarationRepository();
        /// <summary>
        /// Kept as a field so SentDeclaration can call the gateway directly, skipping the
        /// controller's licence check on Send.
        /// </summary>
        private readonly FinanceGatewayStandIn.FinanceGatewayStandIn gateway = new FinanceGatewayStandIn.FinanceGatewayStandIn();
        private readonly TaxDeclarationController controller;

        public TaxDeclarationControllerTests()
        {
            RecordingLogger logger = new RecordingLogger();
            // One logger collects messages from both the signature provider and the licence
            // manager.
            controller = new TaxDeclarationController(repository, new DigitalSignatureProvider(logger), new TaxDeclarationConstructor(),
                gateway, new LicenceManager(logger, new EUslugiProxy()));
        }

        [Fact]
        public void CreatedDeclarationIsStoredInItsFolder()
        {
            // A form not marked for online processing lands in Imported, and an online one lands
            // in Sent. The online form's validation error makes IsXmlValid false.
            TaxDeclaration offline = controller.CreateTaxDeclaration(new TestForm(false), "Jan", taxPayer);
            TaxDeclaration online = controller.CreateTaxDeclaration(new TestForm(true, "Brak pola P_1"), "Anna", taxPayer);

            // The repository hands out copies, so these values are what was saved, including NIP
            // and Amount taken from the form and the payer's id.
            TaxDeclaration stored = controller.GetTaxDeclarationById(offline.Id);
            Assert.Equal(Folder.Imported, stored.Folder);
            Assert.Equal("PIT-11", stored.TaxDeclarationType);
            Assert.Equal("Jan", stored.CustomName);
            Assert.Equal("1234567890", stored.NIP);
            Assert.Equal(12.5m, stored.Amount);
            Assert.Equal(7, stored.TaxPayerID);
            Assert.True(stored.IsXmlValid);
            Assert.Equal(Folder.Sent, controller.GetTaxDeclarationById(online.Id).Folder);
            Assert.False(controller.GetTaxDeclarationById(online.Id).IsXmlValid);
        }

        [Fact]
        public void FoldersAllowOnlyTheirMoves()
        {
            int id = controller.CreateTaxDeclaration(new TestForm(false), "Jan", taxPayer).Id;

            // xUnit's Assert.Throws requires the exact type, so these refusals throw plain
            // Exception. Imported allows neither Delete nor MoveToArchive; Delete succeeds later
            // only from Bin.
            Assert.Throws<Exception>(() => controller.Delete(id));
            Assert.Throws<Exception>(() => controller.MoveToArchive(id));
            controller.MoveToBin(id);
            Assert.Equal(Folder.Bin, controller.GetTaxDeclarationById(id).Folder);
            controller.RestoreFromBin(id);
            Assert.Equal(Folder.Imported, controller.GetTaxDeclarationById(id).Folder);
            // Restoring a declaration that is not in Bin throws ApplicationException instead.
            Assert.Throws<ApplicationException>(() => controller.RestoreFromBin(id));

            controller.MoveToDrafts(id);
            Assert.Equal(Folder.Drafts, controller.GetTaxDeclarationById(id).Folder);
            // A declaration in Drafts can be neither moved to Drafts again nor copied to Imported.
            Assert.Throws<Exception>(() => controller.MoveToDrafts(id));
            Assert.Throws<Exception>(() => controller.CopyToImported(id));

            // MoveTo writes Configmed and a reference number straight into the repository, so the
            // copy below starts from a sent-looking declaration.
            MoveTo(id, Folder.Configmed, "REF-1");
            // At this point the copy is the only row in Imported, since the original sits in
            // Configmed.
            int copy = SingleNew(() => controller.CopyToImported(id));
            TaxDeclaration copied = controller.GetTaxDeclarationById(copy);
            Assert.Equal(Folder.Imported, copied.Folder);
            // The copy starts clean, with no reference, signature or status, while the original
            // keeps REF-1.
            Assert.Null(copied.ReferenceNumber);
            Assert.Null(copied.SignTaxDeclaration);
            Assert.Equal(0, copied.StatusNumber);
            Assert.Equal("REF-1", controller.GetTaxDeclarationById(id).ReferenceNumber);

            // From Configmed, moving back to Imported is refused, but archiving is allowed.
            Assert.Throws<Exception>(() => controller.MoveToImported(id));
            controller.MoveToArchive(id);
            Assert.Equal(Folder.Archive, controller.GetTaxDeclarationById(id).Folder);

            // From Error, MoveToImported is allowed and clears the reference number, sign date and
            // status description that MoveTo set.
            MoveTo(id, Folder.Error, "REF-1");
            controller.MoveToImported(id);
            TaxDeclaration moved = controller.GetTaxDeclarationById(id);
            Assert.Equal(Folder.Imported, moved.Folder);
            Assert.Null(moved.ReferenceNumber);
            Assert.Null(moved.SignDate);
            Assert.Null(moved.StatusDescription);

            controller.MoveToBin(copy);
            // Counts are grouped per folder for this payer. Folders with no declarations are
            // absent, not zero.
            Assert.Equal(new Dictionary<Folder, int> { { Folder.Imported, 1 }, { Folder.Bin, 1 } }, controller.GetTaxDeclarationCountInFolders(taxPayer));
            controller.Delete(copy);
            Assert.Single(controller.GetTaxDeclarationSummariesFromFolder(Folder.Imported, taxPayer));
        }

        [Fact]
        public void OnlyImportedDeclarationsAreSigned()
        {
            int imported = controller.CreateTaxDeclaration(new TestForm(false), "Jan", taxPayer).Id;
            int drafted = controller.CreateTaxDeclaration(new TestForm(false), "Anna", taxPayer).Id;
            controller.MoveToDrafts(drafted);

            // Sign refuses the mixed list with this message, and the Imported declaration is left
            // unsigned, so a failed check signs nothing in the list.
            Assert.Equal("Można podpisać deklarację tylko w folderze Szkice",
                Assert.Throws<Exception>(() => controller.Sign(new List<int> { imported, drafted }, null, null, null)).Message);
            Assert.Null(controller.GetTaxDeclarationById(imported).SignTaxDeclaration);
        }

        [Fact]
        public void SendingIsRefusedWithoutALicence()
        {
            int id = controller.CreateTaxDeclaration(new TestForm(false), "Jan", taxPayer).Id;
            MoveTo(id, Folder.Signed, null);
            TaxDeclaration declaration = controller.GetTaxDeclarationById(id);

            // Send throws before changing anything: no reference number is set on the passed
            // object, and the stored row stays in Signed.
            Assert.Throws<InvalidLicenseException>(() => controller.Send(declaration));
            Assert.Null(declaration.ReferenceNumber);
            Assert.Equal(Folder.Signed, controller.GetTaxDeclarationById(id).Folder);
        }

        [Fact]
        public void DeliveryNoteMovesTheSentDeclarationByItsStatus()
        {
            // The second declaration is refused while still in Imported. It is then placed in Sent
            // under a reference the gateway never issued.
            int accepted = SentDeclaration();
            int unknown = controller.CreateTaxDeclaration(new TestForm(false), "Anna", taxPayer).Id;
            Assert.Throws<Exception>(() => controller.GetDeliveryNote(unknown));
            MoveTo(unknown, Folder.Sent, "NIEZNANY");

            TaxDeclaration confirmed = controller.GetDeliveryNote(accepted);
            // Status 200 moves the declaration to Configmed, sets a confirm date, and stores a
            // delivery note whose TNaglowek/IdentyfikatorWiadomosci matches the reference number.
            Assert.Equal(200, confirmed.StatusNumber);
            Assert.Equal(Folder.Configmed, controller.GetTaxDeclarationById(accepted).Folder);
            Assert.NotNull(controller.GetTaxDeclarationById(accepted).ConfirmDate);
            Assert.Equal(confirmed.ReferenceNumber, controller.GetTaxDeclarationById(accepted).DeliveryNote.SelectSingleNode("//TNaglowek/IdentyfikatorWiadomosci").InnerText);

            TaxDeclaration rejected = controller.GetDeliveryNote(unknown);
            // The unknown reference yields a status of 400 or more and moves the declaration to
            // Error with no delivery note.
            Assert.True(rejected.StatusNumber >= 400);
            Assert.Equal(Folder.Error, controller.GetTaxDeclarationById(unknown).Folder);
            Assert.Null(rejected.DeliveryNote);
        }

        /// <summary>
        /// A declaration in Sent whose reference number the gateway gave for it.
        /// </summary>
        internal int SentDeclaration()
        {
            TaxDeclaration declaration = controller.CreateTaxDeclaration(new TestForm(false), "Jan", taxPayer);
            // Any non-null signature bytes serve here. The Sent folder is set and saved by hand
            // because the gateway call bypasses the controller.
            declaration.SignTaxDeclaration = new byte[] { 1, 2, 3 };
            gateway.Send(declaration);
            declaration.Folder = Folder.Sent;
            repository.UpdateTaxDeclaration(declaration);
            return declaration.Id;
        }

        internal TaxDeclaration ConfirmedDeclaration()
        {
            // Returns the declaration exactly as GetDeliveryNote returns it, not a fresh read from
            // the repository.
            return controller.GetDeliveryNote(SentDeclaration());
        }

        private void MoveTo(int id, Folder folder, string referenceNumber)
        {
            // Sets folder, reference number, sign date and status description together, so later
            // asserts can show which of them a move clears.
            TaxDeclaration declaration = repository.GetTaxDeclarationById(id);
            declaration.Folder = folder;
            declaration.ReferenceNumber = referenceNumber;
            declaration.SignDate = DateTime.Now;
            declaration.StatusDescription = "Status";
            repository.UpdateTaxDeclaration(declaration);
        }

        private int SingleNew(Action action)
        {
            // Counts all the payer's rows before and after, so the action must add exactly one.
            // The returned id is the first Imported row, which is the new one only while nothing
            // else sits in Imported.
            int before = repository.GetTaxDeclarationCountForTaxPayer(taxPayer.Id);
            action();
            Assert.Equal(before + 1, repository.GetTaxDeclarationCountForTaxPayer(taxPayer.Id));
            return repository.GetTaxDeclarationsFromFolder(Folder.Imported, taxPayer)[0].Id;
        }
    }
}
