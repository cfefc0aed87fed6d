using System.ComponentModel.DataAnnotations;

namespace Alrano.Core.Domain;

/// <summary>
/// The payee as the return names them, copied from the <see cref="Vendor"/> when the record is
/// created and stored with the record, so the return keeps what was filed.
/// </summary>
public class RecipientSnapshot
{
    /// <summary>
    /// Every field is copied from the vendor by From. Later edits to the vendor leave the snapshot
    /// as filed.
    /// </summary>
    [Required, MaxLength(200)]
    public string Name { get; set; } = string.Empty;

    [MaxLength(200)]
    public string? NameLine2 { get; set; }

    /// <summary>
    /// Nine characters, the same as Vendor.Tin, so a copied TIN always fits.
    /// </summary>
    [Required, MaxLength(9)]
    public string Tin { get; set; } = string.Empty;

    public TinType TinType { get; set; }

    [Required, MaxLength(100)]
    public string AddressLine1 { get; set; } = string.Empty;

    [MaxLength(100)]
    public string? AddressLine2 { get; set; }

    [Required, MaxLength(50)]
    public string City { get; set; } = string.Empty;

    [MaxLength(2)]
    public string? State { get; set; }

    [MaxLength(10)]
    public string? PostalCode { get; set; }

    [MaxLength(100)]
    public string? ForeignProvince { get; set; }

    /// <summary>
    /// Required with no default: From copies whatever the vendor holds.
    /// </summary>
    [Required, MaxLength(2)]
    public string CountryCode { get; set; } = string.Empty;

    [MaxLength(20)]
    public string? AccountNumber { get; set; }

    /// <summary>
    /// From copies this flag too, so the record keeps the second-notice state as it stood when the
    /// record was created. Vendor fields that are not on the return (phone, email, notes) are left
    /// out.
    /// </summary>
    public bool SecondTinNotice { get; set; }

    /// <summary>The vendor's payee details as they stand now.</summary>
    public static RecipientSnapshot From(Vendor vendor) => new()
    {
        Name = vendor.Name,
        NameLine2 = vendor.NameLine2,
        Tin = vendor.Tin,
        TinType = vendor.TinType,
        AddressLine1 = vendor.AddressLine1,
        AddressLine2 = vendor.AddressLine2,
        City = vendor.City,
        State = vendor.State,
        PostalCode = vendor.PostalCode,
        ForeignProvince = vendor.ForeignProvince,
        CountryCode = vendor.CountryCode,
        AccountNumber = vendor.AccountNumber,
        SecondTinNotice = vendor.SecondTinNotice,
    };
}
