/*
 * Describes one form definition: type, base type, name, description, the date it applies from, a
 * version number and text, and whether it is licensed. Every member is an unchecked get/set pair;
 * TaxDeclarationFormEx adds a taxpayer name on top.
 */
using System;
using quabeRia.TaxDeclarationFormContracts;
namespace quabeRia.Entities
{
	public class TaxDeclarationForm
	{
		private string type;
		private string baseType;
		private string name;
		private string description;
		/// <summary>
		/// A DateTime, not nullable, so a form built without setting it reports DateTime.MinValue.
		/// </summary>
		private DateTime validSince;
		/// <summary>
		/// Defaults to zero; nothing here checks that it is positive or unique per Type.
		/// </summary>
		private int versionNumber;
		private string versionDescription;
		private bool isLicensed;
		
		public TaxDeclarationForm()
		{
		}
		
		public string Type {
			get {
				return type;
			}
			set {
				type = value;
			}
		}
		
		public string BaseType {
			get {
				return baseType;
			}
			set {
				baseType = value;
			}
		}
		
		public string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}
		
		public string Description {
			get {
				return description;
			}
			set {
				description = value;
			}
		}
		
		public DateTime ValidSince {
			get {
				return validSince;
			}
			set {
				validSince = value;
			}
		}
		
		public int VersionNumber {
			get {
				return versionNumber;
			}
			set {
				versionNumber = value;
			}
		}
		
		public string VersionDescription {
			get {
				return versionDescription;
			}
			set {
				versionDescription = value;
			}
		}
		
		public bool IsLicensed {
			get {
				return isLicensed;
			}
			set {
				isLicensed = value;
			}
		}
	}
}
