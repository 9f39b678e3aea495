/*
 * Represents large numbers as a long mantissa times ten to a decimal exponent, value × 10^power,
 * reaching magnitudes beyond long's range. Every arithmetic result is renormalized the same way: a
 * mantissa wider than valueIndex digits is cut down and the exponent raised, and a narrower one is
 * widened only while the exponent stays at or above zero. A result therefore has either power 0 or
 * a mantissa of exactly valueIndex digits, and the comparison operators depend on that form.
 * Dividing one ValuePower by another yields a plain float.
 */
using UnityEngine;

public struct ValuePower
{
    /// <summary>
    /// Mantissa width in decimal digits used by every normalization; as a mutable static, changing
    /// it affects all later operations.
    /// </summary>
    public static int valueIndex = 8;

    #region Property
    public long value;

    public int power;
    #endregion

    public ValuePower(long v, int p) {
        this.value = v;
        this.power = p;
    }

    /// <summary>
    /// Digit count ignores the minus sign. A wider number keeps its leading valueIndex digits,
    /// rounded down: 1234567890 has 10 digits and becomes 12345678^2. Numbers of up to valueIndex
    /// digits are stored as given with power 0.
    /// </summary>
    public ValuePower(long v) {
        int n = v.ToString().Length;
        if (v < 0) {
            n--;
        }
        if (n > valueIndex) {
            this.value = Mathf.FloorToInt(v / Mathf.Pow(10, n - valueIndex));
            this.power = n - valueIndex;
        } else {
            this.value = v;
            this.power = 0;
        }
    }

    #region override
    public override string ToString() {
        return value.ToString() + "^" + power.ToString();
    }
    #endregion

    #region ValuePower *|/|+|- ValuePower
    /// <summary>
    /// Equal exponents: mantissas are added and renormalized, so 60000000^1 + 50000000^1 sums to
    /// the nine-digit 110000000, giving 11000000^2.
    /// </summary>
    public static ValuePower operator+(ValuePower a, ValuePower b) {
        if (a.power == b.power) {
            long v = a.value + b.value;
            bool isPositiveNumber = v >= 0;
            int n = v.ToString().Length;
            if (!isPositiveNumber) {
                n--;
            }
            if (n > valueIndex) {
                return new ValuePower((long)(v / Mathf.Pow(10, n - valueIndex)), n - valueIndex + a.power);
            } else if (n < valueIndex) {
                // A short result is widened back to valueIndex digits only as far as the exponent
                // allows; otherwise it is expanded to its full value at power 0, as 123 at power 2
                // becomes 12300^0.
                if (n - valueIndex + a.power >= 0) {
                    return new ValuePower((long)(v * Mathf.Pow(10, valueIndex - n)), n - valueIndex + a.power);
                } else {
                    return new ValuePower((long)(v * Mathf.Pow(10, a.power)), 0);
                }
            } else {
                return new ValuePower(v, a.power);
            }
        }

        // Exactly one side has power 0 here. If the other's exponent is at least the digit count
        // of the power-0 value, that value is dropped; else it is shifted down by that exponent
        // and added, so 12345678^3 + 45000 adds 45 for 12345723^3.
        if (a.power == 0 || b.power == 0) {
            ValuePower temp = a.power != 0 ? b : a;
            ValuePower target = a.power != 0 ? a : b;

            int tp = target.power;
            int n1 = temp.value.ToString().Length;
            if (temp.value < 0) {
                n1--;
            }
            if (tp >= n1) {
                return target;
            }
            long v1 = (long)(temp.value / Mathf.Pow(10, tp));
            long v2 = target.value + v1;
            bool isPositiveNumber = v2 >= 0;
            int n = v2.ToString().Length;
            if (!isPositiveNumber) {
                n--;
            }
            if (n > valueIndex) {
                return new ValuePower((long)(v2 / Mathf.Pow(10, n - valueIndex)), n - valueIndex + target.power);
            } else if (n < valueIndex) {
                if (n - valueIndex + target.power >= 0) {
                    return new ValuePower((long)(v2 * Mathf.Pow(10, valueIndex - n)), n - valueIndex + target.power);
                } else {
                    return new ValuePower((long)(v2 * Mathf.Pow(10, target.power)), 0);
                }
            } else {
                return new ValuePower(v2, target.power);
            }
        }

        // Both exponents are nonzero and differ: the smaller-exponent mantissa is shifted down by
        // the gap, or ignored when the gap reaches valueIndex, then added at the larger exponent.
        ValuePower max = a.power > b.power ? a : b;
        ValuePower min = a.power > b.power ? b : a;
        int pd = max.power - min.power;
        if (pd >= valueIndex) {
            return max;
        }
        long v0 = (long)(min.value / Mathf.Pow(10, pd));
        long value = max.value + v0;
        bool ispn = value >= 0;
        int _n = value.ToString().Length;
        if (!ispn) {
            _n--;
        }
        if (_n > valueIndex) {
            return new ValuePower((long)(value / Mathf.Pow(10, _n - valueIndex)), _n - valueIndex + max.power);
        } else if (_n < valueIndex) {
            if (_n - valueIndex + max.power >= 0) {
                return new ValuePower((long)(value * Mathf.Pow(10, valueIndex - _n)), _n - valueIndex + max.power);
            } else {
                return new ValuePower((long)(value * Mathf.Pow(10, max.power)), 0);
            }

        } else {
            return new ValuePower(value, max.power);
        }
    }

    /// <summary>
    /// Subtraction adds the negation, which flips only the mantissa sign.
    /// </summary>
    public static ValuePower operator - (ValuePower a, ValuePower b) {
        return a + (-b);
    }

    public static ValuePower operator - (ValuePower a) {
        return new ValuePower(-a.value, a.power);
    }

    /// <summary>
    /// Two valueIndex-digit mantissas give at most twice that many digits, which a long holds;
    /// exponents add. 20000000^1 × 30000000^1 is the fifteen-digit 600000000000000 at power 2,
    /// normalized to 60000000^9.
    /// </summary>
    public static ValuePower operator*(ValuePower a, ValuePower b) {
        long v = a.value * b.value;
        bool isPositiveNumber = v >= 0;
        int n = v.ToString().Length;
        if (!isPositiveNumber) {
            n--;
        }
        if (n > valueIndex) {
            return new ValuePower((long)(v / Mathf.Pow(10, n - valueIndex)), n - valueIndex + a.power + b.power);
        } else if (n < valueIndex) {
            if (n - valueIndex + a.power + b.power >= 0) {
                return new ValuePower((long)(v * Mathf.Pow(10, valueIndex - n)), n - valueIndex + a.power + b.power);
            } else {
                return new ValuePower((long)(v * Mathf.Pow(10, a.power + b.power)), 0);
            }
        } else {
            return new ValuePower(v, a.power + b.power);
        }
    }

    /// <summary>
    /// Returns a float: the mantissa ratio times ten to the exponent difference.
    /// </summary>
    public static float operator/(ValuePower a, ValuePower b) {
        return 1f * a.value / b.value * Mathf.Pow(10, a.power - b.power);
    }

    /// <summary>
    /// Relies on normal form: among non-negative values a larger exponent means a larger number, so
    /// mantissas are compared only at equal exponents; for two negatives the larger exponent is the
    /// more negative. Any non-negative value is at least any negative one.
    /// </summary>
    public static bool operator >= (ValuePower a, ValuePower b) {
        if (a.value == b.value && a.power == b.power) {
            return true;
        }

        if (a.value >= 0) {
            if (b.value < 0) {
                return true;
            }
            if (a.power > b.power) {
                return true;
            } else if (a.power < b.power) {
                return false;
            }
            return a.value >= b.value;
        } else {
            if (b.value < 0) {
                if (a.power > b.power) {
                    return false;
                } else if (a.power < b.power) {
                    return true;
                }
                return a.value >= b.value;
            }
            return false;
        }
    }

    public static bool operator <= (ValuePower a, ValuePower b) {
        if (a.value == b.value && a.power == b.power) {
            return true;
        }

        if (a.value >= 0) {
            if (b.value < 0) {
                return false;
            }
            if (a.power > b.power) {
                return false;
            } else if (a.power < b.power) {
                return true;
            }
            return a.value <= b.value;
        } else {
            if (b.value < 0) {
                if (a.power > b.power) {
                    return true;
                } else if (a.power < b.power) {
                    return false;
                }
                return a.value <= b.value;
            }
            return true;
        }
    }
    #endregion

    #region ValuePower */ %number
    public static ValuePower operator/(ValuePower a, float d) {
        return a * (1f / d);
    }

    /// <summary>
    /// The mantissa is scaled by d, truncated toward zero by the cast, and renormalized at a's
    /// exponent: 0.5 × 12345678^2 gives the seven-digit 6172839, widened to 61728390^1.
    /// </summary>
    public static ValuePower operator*(float d, ValuePower a) {
        long v = (long)((a.value) * d);
        bool isPositiveNumber = v >= 0;
        int n = v.ToString().Length;
        if (!isPositiveNumber) {
            n--;
        }
        if (n > valueIndex) {
            return new ValuePower((long)(v / Mathf.Pow(10, n - valueIndex)), n - valueIndex + a.power);
        } else if (n < valueIndex) {
            if (n - valueIndex + a.power >= 0) {
                return new ValuePower((long)(v * Mathf.Pow(10, valueIndex - n)), n - valueIndex + a.power);
            } else {
                return new ValuePower((long)(v * Mathf.Pow(10, a.power)), 0);
            }
        } else {
            return new ValuePower(v, a.power);
        }
    }

    public static ValuePower operator*(ValuePower a, float d) {
        long v = (long)(a.value * d);
        bool isPositiveNumber = v >= 0;
        int n = v.ToString().Length;
        if (!isPositiveNumber) {
            n--;
        }
        if (n > valueIndex) {
            return new ValuePower((long)(v / Mathf.Pow(10, n - valueIndex)), n - valueIndex + a.power);
        } else if (n < valueIndex) {
            if (n - valueIndex + a.power >= 0) {
                return new ValuePower((long)(v * Mathf.Pow(10, valueIndex - n)), n - valueIndex + a.power);
            } else {
                return new ValuePower((long)(v * Mathf.Pow(10, a.power)), 0);
            }
        } else {
            return new ValuePower(v, a.power);
        }
    }
    #endregion
}
