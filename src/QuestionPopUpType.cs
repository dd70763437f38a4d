/// <summary>
/// Question pop-up kinds: equip prompt, results of sign-in, code redemption and sidekick requests,
/// coming soon, waiting, progress choice, shop connection errors, and purchase success.
/// </summary>
public enum QuestionPopUpType
{
    DO_YOU_WANT_TO_EQUIP,
    SIGN_IN_SUCESS,
    SIGN_IN_FAIL,
    REDEEM_CODE_SUCESS,
    REDEEM_CODE_FAIL,
    SIDEKICK_REQUEST,
    SIDEKICK_REQUEST_SUCESS,
    SIDEKICK_REQUEST_FAIL,
    COMING_SOON,
    WAITING,
    WHICH_PROGRESS,
    UNABLE_TO_CONNECT_TO_SHOP,
    UNABLE_TO_CONNECT_TO_SHOP_GOOGLE_NOT_SIGNED_IN,
    PURCHASE_SUCCESSFUL,
}
