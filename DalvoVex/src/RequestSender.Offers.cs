/*
 * Handles fetched offers: storing them one per frame, judging the result, and marking offers
 * opened. FetchOffersRoutine reports (0, count) progress and a final (1, count), and
 * CountCheckScope.CheckResult takes that same (response, count) pair. Failures set
 * Owner.LastOffersFetchTime to -1 and report -1 through the callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RSG;
using System.Collections;
using System.Net.NetworkInformation;
using LitJson;
using Proyecto26;
using DalvoVex;

public partial class RequestSender
{
    private sealed partial class ErrorHandlerScope
    {
        /// <summary>
        /// Called on an exception. It sets the fetch time to -1, the same value CheckResult uses
        /// when storage is incomplete, then logs and reports -1.
        /// </summary>
        internal void OnError(Exception e)
        {
            Owner.LastOffersFetchTime = -1L;
            // A fixed message is followed by the full exception text.
            SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[] { 46, 16, 246, 99, 226, 128, 136, 76, 177, 160, 103, 113, 186, 102, 161, 21, 122, 215, 74, 196, 83, 39, 215, 106, 48, 254, 127, 147, 69, 68, 56, 228, 13, 243, 99, 248, 45, 136, 211, 46, 97, 144, 58, 217, 33, 220, 36, 28, 6, 127, 10, 188, 241, 125, 25, 150, 125, 248, 167, 127, 157, 244, 150, 235, 246, 174, 85, 254, 180, 241, 131, 40, 204, 27, 87, 188, 147, 194, 235, 85, 85, 73, 175, 174, 236, 77, 164, 100, 204, 231, 83, 73, 191, 249, 52, 2, 43, 21, 83, 182, 9, 146, 40, 195, 60, 93, 38, 147, 167, 126, 133, 13, 66, 77, 9, 54, 209, 48, 61, 35, 2, 254, 180, 208, 146, 135, 128, 162 }, false)
                                    + e.ToString());
            callback(-1);
        }
    }

    private sealed class CountCheckScope
    {
        public TPOffersContainer tpOffersContainer;

        public ErrorHandlerScope Scope;

        /// <summary>
        /// Only acts when response is above zero, so (0, n) progress calls do nothing. For 3
        /// offers, a final (1, 3) reports 1, while (1, 2) resets the fetch time and reports -1.
        /// </summary>
        internal void CheckResult(int response, int success_count)
        {
            if (response > 0)
            {
                if (success_count == tpOffersContainer.data.Length)
                {
                    Scope.callback(1);
                    return;
                }
                Scope.Owner.LastOffersFetchTime = -1L;
                Scope.callback(-1);
            }
        }
    }

    private sealed class MarkOpenedClosure
    {
        public Action<int> callback;

        public RequestSender owner;

        public int offer_id;

        public string first_opened_at;

        /// <summary>
        /// Only status 500 is treated as an error here. Any other status goes on to the local
        /// update, and its return value becomes the callback result.
        /// </summary>
        internal void OnResponse(TPOffersContainer response)
        {
            if (response.status == 500)
            {
                SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[] { 184, 223, 143, 54, 246, 58, 110, 77, 76, 7, 88, 120, 130, 207, 13, 250, 252, 62, 188, 70, 85, 175, 82, 251, 163, 221, 83, 255, 64, 208, 47, 137, 133, 134, 94, 132, 43, 216, 238, 225, 208, 159, 7, 175, 30, 153, 29, 164, 86, 196, 244, 123, 205, 106, 141, 20, 85, 242, 217, 106, 165, 203, 95, 23, 157, 129, 148, 188, 185, 166, 39, 39, 207, 201, 182, 202, 68, 139, 76, 236, 139, 20, 41, 194, 84, 121, 250, 44, 171, 97, 84, 187, 226, 229, 115, 37, 242, 62, 156, 187, 124, 81, 163, 79, 248, 122, 170, 159, 35, 59, 238, 244, 64, 111, 209, 20, 175, 169, 113, 99, 108, 226, 138, 8, 31, 188, 202, 61 }, false)
                                        + response.reason);
                callback(-1);
                return;
            }
            callback(owner.Transport.UpdateOfferOpened(offer_id, first_opened_at));
        }

        /// <summary>
        /// Reports -1 without logging and without touching LastOffersFetchTime.
        /// </summary>
        internal void OnFailure(Exception e)
        {
            callback(-1);
        }
    }

    /// <summary>
    /// Progress is reported as (0, count) after each step, and (1, count) once at the end. The
    /// count only goes up when both the insert and SaveStatistic return above zero.
    /// </summary>
    IEnumerator FetchOffersRoutine(TPOffersContainer tpOffersContainer, Action<int, int> callback)
    {
        // For two offers where the first stores fully and the second insert fails, the calls are
        // (0,0), (0,1), (0,1), then (1,1). CheckResult then sees 1 of 2 and reports -1.
        int success_count = 0;

        foreach (var offerItem in tpOffersContainer.data)
        {
            int insertResult = Transport.InsertOffer(offerItem.offer_id, offerItem.player_slug,
                offerItem.offer, offerItem.valid_until, offerItem.valid_for, offerItem.is_offer_active, offerItem.first_opened_at, offerItem.valid_open_count);
            // Reported before the yield, so progress arrives even when the insert failed.
            callback(0, success_count);

            // Yielding null lets the coroutine resume on the next frame, spreading the inserts
            // out.
            yield return null;

            // SaveStatistic is only called for offers whose insert returned a positive result.
            if (insertResult > 0)
            {
                if (SaveStatistic(offerItem.player_slug, offerItem.offer_id,
                    RsaStringDecryptor.DecryptString(new byte[] { 92, 105, 78, 112, 168, 68, 33, 212, 127, 16, 191, 126, 210, 77, 0, 86, 51, 154, 255, 12, 243, 217, 77, 71, 145, 240, 114, 216, 158, 88, 41, 76, 56, 187, 146, 48, 50, 71, 233, 211, 21, 71, 206, 114, 77, 138, 223, 26, 88, 147, 64, 103, 45, 123, 203, 189, 237, 217, 21, 24, 173, 207, 56, 153, 204, 32, 15, 51, 90, 243, 45, 217, 46, 18, 75, 44, 96, 19, 5, 59, 107, 84, 45, 38, 113, 61, 126, 137, 181, 85, 12, 255, 91, 117, 103, 34, 140, 142, 187, 21, 10, 171, 144, 79, 108, 58, 224, 176, 87, 109, 239, 128, 198, 251, 212, 18, 118, 35, 172, 155, 188, 146, 87, 221, 111, 183, 165, 147 }, false),
                    null) > 0)
                {
                    // An offer counts as stored only when both the insert and the statistic save
                    // succeed.
                    success_count++;
                }
                callback(0, success_count);

                yield return null;
            }
        }
        // With an empty data array the loop is skipped and this reports (1, 0), which CheckResult
        // accepts as success.
        callback(1, success_count);
        yield return null;
    }
}
