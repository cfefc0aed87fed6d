namespace Alrano.Core.Forms;

/// <summary>One plain-language point a recipient is shown before they agree.</summary>
public record Disclosure(string Heading, string Body);

/// <summary>
/// The statements a recipient is shown, in order, before they may agree to receive their
/// 1099-NEC or 1099-INT electronically in place of a paper copy.
/// </summary>
/// <remarks>
/// <para>
/// <b>That a recipient may refuse, and may get a paper copy instead, is required, not a nicety.</b>
/// The e-consent regulations make consent the recipient's choice; a system that will not issue a
/// statement without one is non-compliant. It is therefore one of the <i>nine</i> points here, and
/// the checklist keeps its own order, because the wording and the order of these are recorded
/// against <see cref="Version"/> as part of the evidence of what the recipient was told.
/// </para>
/// <para>
/// Plain language, US English. If this text changes, <see cref="Version"/> changes.
/// </para>
/// </remarks>
public static class ConsentDisclosures
{
    /// <summary>Versions the wording shown, so the consent record names what the recipient was told.</summary>
    public const string Version = "2026-09";

    /// <summary>
    /// Entries are listed in the order a recipient is shown them. Reordering, adding or removing an
    /// entry changes what was shown just as much as editing a sentence does, so it also needs a new
    /// Version. The count of nine in the remarks above must be kept in step with this list. The
    /// list is built once and exposed only through a read-only interface. Disclosure's positional
    /// properties are init-only, so the shared entries cannot be altered after they are created.
    /// </summary>
    public static IReadOnlyList<Disclosure> All { get; } =
    [
        new Disclosure(
            "You do not have to agree",
            "If you do nothing, or if you say no, your statement will be posted to you on paper as usual. Agreeing is your choice and costs you nothing either way."),

        new Disclosure(
            "What you would be agreeing to",
            "Your tax statements will be made available to you on this website instead of being posted. We will email you each time one is ready, with a link to read and download it."),

        new Disclosure(
            "How long it lasts",
            "Until you withdraw it. It covers your statements for this tax year and the years that follow, for as long as the business that pays you keeps filing them through this service."),

        new Disclosure(
            "Getting a paper copy anyway",
            "You can ask for a paper copy of any statement at any time, and it will be sent to you. Asking for one does not withdraw your agreement or cost you anything."),

        new Disclosure(
            "Withdrawing your agreement",
            "You can withdraw at any time using the link at the bottom of any of our emails. Withdrawal takes effect as soon as you confirm it, and every statement after that will be posted on paper. It does not undo statements already provided electronically."),

        new Disclosure(
            "When we will stop sending them electronically",
            "If the business that pays you stops using this service, if an email to you bounces, or if you stop being paid by them, we will go back to paper without asking."),

        new Disclosure(
            "Keeping your email address up to date",
            "Tell the business that pays you if your email address changes. Your agreement applies to the address you give it below. If that address changes, we will ask you to agree again rather than send your statement somewhere you have not confirmed."),

        new Disclosure(
            "What you need to read it",
            "A web browser and any software that opens a PDF. Nothing else, and nothing to install. You will be asked to open a sample statement before you agree, which is how we know the format works for you. It is required before your agreement counts."),

        new Disclosure(
            "Keeping a copy",
            "Your statement will stay available here until at least 31 October of the year after the tax year it covers. Download and keep it. It is the copy you need for your own records and your own return."),
    ];
}
