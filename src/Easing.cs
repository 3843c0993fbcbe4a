/*
 * Computes a float between a start and an end value from elapsed time and a duration, for
 * tween-style animation. Ease picks one of the per-curve methods from an EaseType. Most of those
 * methods turn end into the change (end minus start), divide time by duration, and return start
 * plus the change times a curve value. Most curves give start at time zero and end at the full
 * duration. The Exponential curves miss an endpoint slightly; Back, Elastic and Spring overshoot;
 * Shake and Punch come back to start. The class keeps no state apart from two shared
 * AnimationCurve tables, which Shake and Punch read.
 */
using UnityEngine;
public class Easing {
    // NOTE - this is also where you could stick other, non-tweener easing styles that return FLOATS.  Because floats are all that tweens deal with.
    // -------------------------------------------------------
    public static float Ease(float startValue, float endValue, float duration, float currentTime, EaseType easeType)
    {
        // Each case passes the four arguments through unchanged, so a new EaseType value also
        // needs a case here or it falls to the linear default.
        switch (easeType)
        {
            case EaseType.Linear: return EaseLinear(startValue, endValue, duration, currentTime);
            case EaseType.QuadraticIn: return EaseQuadraticIn(startValue, endValue, duration, currentTime);
            case EaseType.QuadraticOut: return EaseQuadraticOut(startValue, endValue, duration, currentTime);
            case EaseType.QuadraticInOut: return EaseQuadraticInOut(startValue, endValue, duration, currentTime);
            case EaseType.CubicIn: return EaseCubicIn(startValue, endValue, duration, currentTime);
            case EaseType.CubicOut: return EaseCubicOut(startValue, endValue, duration, currentTime);
            case EaseType.CubicInOut: return EaseCubicInOut(startValue, endValue, duration, currentTime);
            case EaseType.QuarticIn: return EaseQuarticIn(startValue, endValue, duration, currentTime);
            case EaseType.QuarticOut: return EaseQuarticOut(startValue, endValue, duration, currentTime);
            case EaseType.QuarticInOut: return EaseQuarticInOut(startValue, endValue, duration, currentTime);
            case EaseType.QuinticIn: return EaseQuinticIn(startValue, endValue, duration, currentTime);
            case EaseType.QuinticOut: return EaseQuinticOut(startValue, endValue, duration, currentTime);
            case EaseType.QuinticInOut: return EaseQuinticInOut(startValue, endValue, duration, currentTime);
            case EaseType.SinusoidalIn: return EaseSinusoidalIn(startValue, endValue, duration, currentTime);
            case EaseType.SinusoidalOut: return EaseSinusoidalOut(startValue, endValue, duration, currentTime);
            case EaseType.SinusoidalInOut: return EaseSinusoidalInOut(startValue, endValue, duration, currentTime);
            case EaseType.ExponentialIn: return EaseExponentialIn(startValue, endValue, duration, currentTime);
            case EaseType.ExponentialOut: return EaseExponentialOut(startValue, endValue, duration, currentTime);
            case EaseType.ExponentialInOut: return EaseExponentialInOut(startValue, endValue, duration, currentTime);
            case EaseType.CircularIn: return EaseCircularIn(startValue, endValue, duration, currentTime);
            case EaseType.CircularOut: return EaseCircularOut(startValue, endValue, duration, currentTime);
            case EaseType.CircularInOut: return EaseCircularInOut(startValue, endValue, duration, currentTime);
            case EaseType.BounceIn: return EaseBounceIn(startValue, endValue, duration, currentTime);
            case EaseType.BounceOut: return EaseBounceOut(startValue, endValue, duration, currentTime);
            case EaseType.BounceInOut: return EaseBounceInOut(startValue, endValue, duration, currentTime);
            case EaseType.BackIn: return EaseBackIn(startValue, endValue, duration, currentTime);
            case EaseType.BackOut: return EaseBackOut(startValue, endValue, duration, currentTime);
            case EaseType.BackInOut: return EaseBackInOut(startValue, endValue, duration, currentTime);
            case EaseType.ElasticIn: return EaseElasticIn(startValue, endValue, duration, currentTime);
            case EaseType.ElasticOut: return EaseElasticOut(startValue, endValue, duration, currentTime);
            case EaseType.ElasticInOut: return EaseElasticInOut(startValue, endValue, duration, currentTime);
            case EaseType.Shake: return EaseShake(startValue, endValue, duration, currentTime);
            case EaseType.Spring: return EaseSpring(startValue, endValue, duration, currentTime);
            case EaseType.Punch: return EasePunch(startValue, endValue, duration, currentTime);
            // Any value without a case, including an out-of-range integer cast to EaseType, is
            // eased linearly rather than raising an error.
            default: return EaseLinear(startValue, endValue, duration, currentTime);
        }
    }

    /// <summary>
    /// Example: start 10, end 20, duration 2 and time 1 give 10 * 1 / 2 + 10 = 15. Time is not
    /// clamped, so times past duration extrapolate beyond end, and a zero duration divides by zero.
    /// </summary>
    public static float EaseLinear(float start, float end, float duration, float currentTime) {
        end = end - start;
        return end * currentTime / duration + start;
    }

    /// <summary>
    /// Change times the squared fraction: start 0, end 100, duration 1 and time 0.5 give 25, so the
    /// motion starts slowly.
    /// </summary>
    public static float EaseQuadraticIn(float start, float end, float duration, float currentTime) {
        end = end - start;
        currentTime = currentTime / duration;
        return end * currentTime * currentTime + start;
    }

    public static float EaseQuadraticOut(float start, float end, float duration, float currentTime) {
        end = end - start;
        currentTime = currentTime / duration;
        // Equivalent to change * t * (2 - t). With change 100 and t 0.5 it gives 75: fast at
        // first, slow at the end.
        return -end * currentTime * (currentTime - 2) + start;
    }

    public static float EaseQuadraticInOut(float start, float end, float duration, float currentTime) {
        end = end - start;
        // Time is counted in half-durations. The first half runs a quadratic-in curve and the
        // second half a mirrored one. With duration 2 and time 1, t is 1, the second branch shifts
        // t to 0 and returns start plus half the change.
        currentTime = currentTime / (duration / 2);
        if (currentTime < 1) return end / 2 * currentTime * currentTime + start;
        currentTime--;
        return -end / 2 * (currentTime * (currentTime - 2) - 1) + start;
    }

    public static float EaseCubicIn(float start, float end, float duration, float currentTime) {
        end = end - start;
        currentTime = currentTime / duration;
        return end * currentTime * currentTime * currentTime + start;
    }

    public static float EaseCubicOut(float start, float end, float duration, float currentTime) {
        end = end - start;
        currentTime = currentTime / duration;
        // Shifting to t - 1 puts the value in -1..0, so t cubed plus 1 rises from 0 to 1. Time 0.5
        // gives (-0.125 + 1) * change, which is 87.5 for a change of 100.
        currentTime--;
        return end * (currentTime * currentTime * currentTime + 1) + start;
    }

    public static float EaseCubicInOut(float start, float end, float duration, float currentTime) {
        end = end - start;
        currentTime = currentTime / (duration / 2);
        if (currentTime < 1) return end / 2 * currentTime * currentTime * currentTime + start;
        // Subtracting 2 maps the second half (t 1..2) onto -1..0, mirroring the first-half cubic
        // so that both halves meet at half the change.
        currentTime -= 2;
        return end / 2 * (currentTime * currentTime * currentTime + 2) + start;
    }

    public static float EaseQuarticIn(float start, float end, float duration, float currentTime) {
        end = end - start;
        currentTime = currentTime / duration;
        return end * currentTime * currentTime * currentTime * currentTime + start;
    }

    public static float EaseQuarticOut(float start, float end, float duration, float currentTime) {
        end = end - start;
        currentTime = currentTime / duration;
        currentTime--;
        return -end * (currentTime * currentTime * currentTime * currentTime - 1) + start;
    }

    public static float EaseQuarticInOut(float start, float end, float duration, float currentTime) {
        end = end - start;
        currentTime = currentTime / (duration / 2);
        if (currentTime < 1) return end / 2 * currentTime * currentTime * currentTime * currentTime + start;
        currentTime -= 2;
        return -end / 2 * (currentTime * currentTime * currentTime * currentTime - 2) + start;
    }

    public static float EaseQuinticIn(float start, float end, float duration, float currentTime) {
        end = end - start;
        currentTime = currentTime / duration;
        return end * currentTime * currentTime * currentTime * currentTime * currentTime + start;
    }

    public static float EaseQuinticOut(float start, float end, float duration, float currentTime) {
        end = end - start;
        currentTime = currentTime / duration;
        currentTime--;
        return end * (currentTime * currentTime * currentTime * currentTime * currentTime + 1) + start;
    }

    public static float EaseQuinticInOut(float start, float end, float duration, float currentTime) {
        end = end - start;
        currentTime = currentTime / (duration / 2);
        if (currentTime < 1) return end / 2 * currentTime * currentTime * currentTime * currentTime * currentTime + start;
        currentTime -= 2;
        return end / 2 * (currentTime * currentTime * currentTime * currentTime * currentTime + 2) + start;
    }

    public static float EaseSinusoidalIn(float start, float end, float duration, float currentTime) {
        end = end - start;
        // The cosine of a quarter turn scaled by the fraction falls from 1 to 0, so the result is
        // exactly end when time equals duration.
        return -end * Mathf.Cos(currentTime / duration * (Mathf.PI / 2)) + end + start;
    }

    public static float EaseSinusoidalOut(float start, float end, float duration, float currentTime) {
        end = end - start;
        return end * Mathf.Sin(currentTime / duration * (Mathf.PI / 2)) + start;
    }

    public static float EaseSinusoidalInOut(float start, float end, float duration, float currentTime) {
        end = end - start;
        // Half a cosine period across the duration: (1 - cos(pi * t)) / 2 reaches 0.5 at the
        // midpoint.
        return -end / 2 * (Mathf.Cos(Mathf.PI * currentTime / duration) - 1) + start;
    }

    public static float EaseExponentialIn(float start, float end, float duration, float currentTime) {
        end = end - start;
        // At time 0 this gives change times 2^-10, which is 1/1024 of the change above start
        // rather than start itself. It reaches end exactly at the full duration.
        return end * Mathf.Pow(2, 10 * (currentTime / duration - 1)) + start;
    }

    public static float EaseExponentialOut(float start, float end, float duration, float currentTime) {
        end = end - start;
        // Exactly start at time 0, but at the full duration it stops 1/1024 of the change short of
        // end.
        return end * (-Mathf.Pow(2, -10 * currentTime / duration) + 1) + start;
    }

    public static float EaseExponentialInOut(float start, float end, float duration, float currentTime) {
        end = end - start;
        currentTime = currentTime / (duration / 2);
        // Each half covers half the change, so both endpoints miss by 1/2048 of the change while
        // the midpoint is exactly half.
        if (currentTime < 1) return end / 2 * Mathf.Pow(2, 10 * (currentTime - 1)) + start;
        currentTime--;
        return end / 2 * (-Mathf.Pow(2, -10 * currentTime) + 2) + start;
    }

    public static float EaseCircularIn(float start, float end, float duration, float currentTime) {
        end = end - start;
        currentTime = currentTime / duration;
        // Times beyond duration make the square-root argument negative, and Mathf.Sqrt then
        // returns NaN.
        return -end * (Mathf.Sqrt(1 - currentTime * currentTime) - 1) + start;
    }

    public static float EaseCircularOut(float start, float end, float duration, float currentTime) {
        end = end - start;
        currentTime = currentTime / duration;
        currentTime--;
        return end * Mathf.Sqrt(1 - currentTime * currentTime) + start;
    }

    public static float EaseCircularInOut(float start, float end, float duration, float currentTime) {
        end = end - start;
        currentTime = currentTime / (duration / 2);
        if (currentTime < 1) return -end / 2 * (Mathf.Sqrt(1 - currentTime * currentTime) - 1) + start;
        currentTime -= 2;
        return end / 2 * (Mathf.Sqrt(1 - currentTime * currentTime) + 1) + start;
    }

    public static float EaseBounceIn(float start, float end, float duration, float currentTime) {
        var val = currentTime / duration;
        return _EaseBounceIn(start, end, val);
    }

    private static float _EaseBounceIn(float start, float end, float val) {
        end = end - start;
        float d = 1f;
        // Runs bounce-out backwards and flips it: bounce-out is evaluated at 1 - val and
        // subtracted from the change, so the bounces happen near the start.
        return end - _EaseBounceOut(0, end, d - val) + start;
    }

    public static float EaseBounceOut(float start, float end, float duration, float currentTime) {
        var val = currentTime / duration;
        return _EaseBounceOut(start, end, val);
    }

    /// <summary>
    /// Four parabolas with the same coefficient, split at 1/2.75, 2/2.75 and 2.5/2.75. The later
    /// three have their low points at 0.75, 0.9375 and 0.984375 of the change, so the value touches
    /// the full change at each split and rebounds less each time; at val 1 it is exactly 0.015625 +
    /// 0.984375 = 1.
    /// </summary>
    private static float _EaseBounceOut(float start, float end, float val) {
        val /= 1f;
        end = end - start;
        if (val < (1 / 2.75f)) {
            return end * (7.5625f * val * val) + start;
        } else if (val < (2 / 2.75f)) {
            val -= (1.5f / 2.75f);
            return end * (7.5625f * val * val + .75f) + start;
        } else if (val < (2.5 / 2.75)) {
            val -= (2.25f / 2.75f);
            return end * (7.5625f * val * val + .9375f) + start;
        } else {
            val -= (2.625f / 2.75f);
            return end * (7.5625f * val * val + .984375f) + start;
        }
    }

    public static float EaseBounceInOut(float start, float end, float duration, float currentTime) {
        var val = currentTime / duration;
        end = end - start;
        float d = 1f;
        // The first half runs bounce-in on doubled time at half scale. The second half runs
        // bounce-out on 2 * val - 1 at half scale, plus half the change. At val 0.5 both give
        // start plus half the change.
        if (val < d / 2) return _EaseBounceIn(0, end, val * 2) * 0.5f + start;
        else return _EaseBounceOut(0, end, val * 2 - d) * .5f + end * .5f + start;
    }

    public static float EaseBackIn(float start, float end, float duration, float currentTime) {
        var val = currentTime / duration;
        end = end - start;
        val /= 1;
        float s = 1.70158f;
        // With change 100, a fraction of 0.5 gives 25 * (2.70158 * 0.5 - 1.70158), about -8.8. The
        // value moves away from end first and lands exactly on end at fraction 1.
        return end * (val) * val * ((s + 1) * val - s) + start;
    }

    public static float EaseBackOut(float start, float end, float duration, float currentTime) {
        var val = currentTime / duration;
        float s = 1.70158f;
        end = end - start;
        // The shift to val - 1 mirrors the in curve: it starts at start, goes past end, and
        // settles exactly on end.
        val = (val / 1) - 1;
        return end * ((val) * val * ((s + 1) * val + s) + 1) + start;
    }

    public static float EaseBackInOut(float start, float end, float duration, float currentTime) {
        var val = currentTime / duration;
        float s = 1.70158f;
        end = end - start;
        val /= .5f;
        if ((val) < 1) {
            // Whichever half runs scales s by 1.525 first, so the in-out curve uses a larger
            // overshoot factor than BackIn and BackOut.
            s *= (1.525f);
            return end / 2 * (val * val * (((s) + 1) * val - s)) + start;
        }
        val -= 2;
        s *= (1.525f);
        return end / 2 * ((val) * val * (((s) + 1) * val + s) + 2) + start;
    }

    public static float EaseElasticIn(float start, float end, float duration, float currentTime) {
        var val = currentTime / duration;
        end = end - start;

        float d = 1f;
        float p = d * .3f;
        float s = 0;
        float a = 0;

        // Both endpoints are returned directly, giving exact values instead of the small leftover
        // the exponential term would produce.
        if (val == 0) return start;

        if ((val /= d) == 1) return start + end;

        // With a still 0, this branch sets the amplitude to the change and the phase offset to a
        // quarter of the 0.3 period, which is 0.075.
        if (a == 0f || a < Mathf.Abs(end)) {
            a = end;
            s = p / 4;
        } else {
            s = p / (2 * Mathf.PI) * Mathf.Asin(end / a);
        }

        val -= 1;
        // After val - 1, the factor 2^(10 * val) grows from 2^-10 to 1, so swings with a period of
        // 0.3 of the duration grow toward the end.
        return -(a * Mathf.Pow(2, 10 * val) * Mathf.Sin((val * d - s) * (2 * Mathf.PI) / p)) + start;
    }

    public static float EaseElasticOut(float start, float end, float duration, float currentTime) {
        var val = currentTime / duration;
        end = end - start;

        float d = 1f;
        float p = d * .3f;
        float s = 0;
        float a = 0;

        if (val == 0) return start;

        if ((val /= d) == 1) return start + end;

        if (a == 0f || a < Mathf.Abs(end)) {
            a = end;
            s = p / 4;
        } else {
            s = p / (2 * Mathf.PI) * Mathf.Asin(end / a);
        }

        // The decaying factor 2^(-10 * val) shrinks the sine swings around end, so the value
        // overshoots end and then settles.
        return (a * Mathf.Pow(2, -10 * val) * Mathf.Sin((val * d - s) * (2 * Mathf.PI) / p) + end + start);
    }

    public static float EaseElasticInOut(float start, float end, float duration, float currentTime) {
        var val = currentTime / duration;
        end = end - start;

        float d = 1f;
        float p = d * .3f;
        float s = 0;
        float a = 0;

        if (val == 0) return start;

        if ((val /= d / 2) == 2) return start + end;

        if (a == 0f || a < Mathf.Abs(end)) {
            a = end;
            s = p / 4;
        } else {
            s = p / (2 * Mathf.PI) * Mathf.Asin(end / a);
        }

        // The first half swings around start with growing amplitude, at half scale. The second
        // half swings around end with decaying amplitude, at half scale.
        if (val < 1) {
            val -= 1;

            return -.5f * (a * Mathf.Pow(2, 10 * val) * Mathf.Sin((val * d - s) * (2 * Mathf.PI) / p)) + start;
        }

        val -= 1;
        return a * Mathf.Pow(2, -10 * val) * Mathf.Sin((val * d - s) * (2 * Mathf.PI) / p) * 0.5f + end + start;
    }

    /// <summary>
    /// Eases the spring: starts overshooting by about 40% and bounces infront of the target
    /// about 5 times, fading as it goes.
    /// </summary>
    public static float EaseSpring(float start, float end, float duration, float currentTime) {
        float val = currentTime / duration; //t
        // Clamping pins times before 0 or after duration to start or end instead of extending the
        // oscillation.
        val = Mathf.Clamp01(val);
        // The expression is 0 at val 0 and exactly 1 at val 1. In between, a sine term damped by
        // (1 - val)^2.2 is added to val, and the sum is scaled by a factor that falls from 2.2 to
        // 1, which produces the overshoot.
        val = (Mathf.Sin(val * Mathf.PI * (0.2f + 2.5f * val * val * val)) * Mathf.Pow(1f - val, 2.2f) + val) * (1f + (1.2f * (1f - val)));
        return start + (end - start) * val;
    }

    public static float EaseShake(float start, float end, float duration, float currentTime) {
        // The change is scaled by a stored curve whose keys start and end at 0, so the result
        // begins and ends at start.
        return EaseAnimationCurve(start, end, duration, currentTime, shake);
    }

    public static float EasePunch(float start, float end, float duration, float currentTime) {
        return EaseAnimationCurve(start, end, duration, currentTime, punch);
    }

    public static float EaseAnimationCurve(float start, float end, float duration, float currentTime, AnimationCurve curve) {
        // The fraction is not clamped; outside 0..1 the curve's own wrap behaviour decides the
        // value.
        float val = currentTime / duration; //t
        return start + (end - start) * curve.Evaluate(val);
    }

    /// <summary>
    /// Static curve shared by every Punch call: a first peak near 1, then smaller alternating
    /// swings back to 0.
    /// </summary>
    private static AnimationCurve punch = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.112586f, 0.9976035f), new Keyframe(0.3120486f, -0.1720615f), new Keyframe(0.4316337f, 0.07030682f), new Keyframe(0.5524869f, -0.03141804f), new Keyframe(0.6549395f, 0.003909959f), new Keyframe(0.770987f, -0.009817753f), new Keyframe(0.8838775f, 0.001939224f), new Keyframe(1, 0f));
    /// <summary>
    /// Keys of 1 at a quarter and -1 at three quarters take the value to end, then as far past
    /// start, then back.
    /// </summary>
    private static AnimationCurve shake = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f), new Keyframe(0.75f, -1f), new Keyframe(1, 0f));
}
