#!/usr/bin/env python3
"""Makes Resource.designer.cs (the app's `Resource` class) from Resources/ with aapt.

What it does, as Xamarin.Android's build does:
  1. copies Resources/ to a temporary folder, giving file-based resources (layout, menu,
     drawable, xml, raw, anim, ...) lower-case file names, because aapt accepts nothing else,
     and lower-cases the references to them (@layout/FolderViewItem -> @layout/folderviewitem);
  2. runs `aapt package -m -J ...` against the framework's resources (Debian: apt-get install
     aapt android-framework-res) and reads the R.java it writes;
  3. writes Resource.designer.cs: aapt's values as `public const int` (the code uses them in
     `case` labels), aapt's class names mapped to Xamarin's (attr -> Attribute, anim ->
     Animation, dimen -> Dimension, ...; styleable is dropped), file-based names back in the
     case of their file (FolderView, not folderview).

Usage: python3 make_resource_designer.py [--aapt PATH] [--framework PATH/framework-res.apk]
Runs from any folder; fails (non-zero exit) on any aapt error; the output depends only on the
files in Resources/ and AndroidManifest.xml.
"""

import argparse
import glob
import os
import re
import shutil
import subprocess
import sys
import tempfile

HERE = os.path.dirname(os.path.abspath(__file__))
RES_DIR = os.path.join(HERE, "Resources")
MANIFEST = os.path.join(HERE, "AndroidManifest.xml")
OUTPUT = os.path.join(HERE, "Resource.designer.cs")
NAMESPACE = "Geometry"

FRAMEWORK_CANDIDATES = [
    "/usr/share/android-framework-res/framework-res.apk",
    "/usr/lib/android-sdk/platforms/*/framework-res.apk",
    "/usr/lib/android-sdk/platforms/*/android.jar",
]

# aapt's R class names -> Xamarin.Android's Resource class names
CLASS_NAMES = {
    "anim": "Animation",
    "animator": "Animator",
    "array": "Array",
    "attr": "Attribute",
    "bool": "Boolean",
    "color": "Color",
    "dimen": "Dimension",
    "drawable": "Drawable",
    "fraction": "Fraction",
    "id": "Id",
    "integer": "Integer",
    "interpolator": "Interpolator",
    "layout": "Layout",
    "menu": "Menu",
    "mipmap": "Mipmap",
    "plurals": "Plurals",
    "raw": "Raw",
    "string": "String",
    "style": "Style",
    "transition": "Transition",
    "xml": "Xml",
}
DROPPED_CLASSES = {"styleable"}

REF_RE = re.compile(r"@(\+?)([a-z]+)/([A-Za-z0-9_.]+)")
FIELD_RE = re.compile(r"public static final int (\w+)\s*=\s*(0x[0-9a-fA-F]+);")
CLASS_RE = re.compile(r"public static final class (\w+)\s*\{")


def fail(message):
    sys.stderr.write("make_resource_designer.py: " + message + "\n")
    sys.exit(1)


def find_framework(explicit):
    if explicit:
        if not os.path.isfile(explicit):
            fail("framework resources not found: " + explicit)
        return explicit
    for pattern in FRAMEWORK_CANDIDATES:
        found = sorted(glob.glob(pattern))
        if found:
            return found[-1]
    fail("no framework-res.apk / android.jar found (apt-get install android-framework-res), "
         "or pass --framework")


def resource_type(folder):
    """'drawable-hdpi' -> 'drawable'."""
    return folder.split("-")[0]


def copy_resources(dest):
    """Copies Resources/ to dest with lower-case file names for file-based resources.
    Returns {type: {lower-case name: original name}}."""
    names = {}
    folders = sorted(d for d in os.listdir(RES_DIR) if os.path.isdir(os.path.join(RES_DIR, d)))
    if not folders:
        fail("no resource folders in " + RES_DIR)
    for folder in folders:
        rtype = resource_type(folder)
        src_dir = os.path.join(RES_DIR, folder)
        dst_dir = os.path.join(dest, folder)
        os.makedirs(dst_dir)
        for file_name in sorted(os.listdir(src_dir)):
            src = os.path.join(src_dir, file_name)
            if not os.path.isfile(src) or file_name.startswith("."):
                continue
            if rtype == "values":
                shutil.copyfile(src, os.path.join(dst_dir, file_name))
                continue
            stem = file_name.split(".")[0]
            lower = file_name.lower()
            known = names.setdefault(rtype, {})
            if stem.lower() in known and known[stem.lower()] != stem:
                fail("%s/%s and %s differ only in case" % (folder, file_name, known[stem.lower()]))
            known[stem.lower()] = stem
            shutil.copyfile(src, os.path.join(dst_dir, lower))
    return names


def lower_references(dest, names):
    """Points @type/Name references at the lower-cased file names (not in raw/: copied verbatim)."""
    def repl(match):
        plus, rtype, name = match.groups()
        if rtype in names and name.lower() in names[rtype]:
            name = name.lower()
        return "@%s%s/%s" % (plus, rtype, name)

    for folder in sorted(os.listdir(dest)):
        if resource_type(folder) == "raw":
            continue
        for file_name in sorted(os.listdir(os.path.join(dest, folder))):
            if not file_name.endswith(".xml"):
                continue
            path = os.path.join(dest, folder, file_name)
            with open(path, encoding="utf-8") as f:
                text = f.read()
            new_text = REF_RE.sub(repl, text)
            if new_text != text:
                with open(path, "w", encoding="utf-8", newline="") as f:
                    f.write(new_text)


def run_aapt(aapt, framework, work):
    gen = os.path.join(work, "gen")
    os.makedirs(gen)
    cmd = [aapt, "package", "-f", "-m",
           "-J", gen,
           "-M", MANIFEST,
           "-S", os.path.join(work, "res"),
           "-I", framework,
           "--auto-add-overlay"]
    proc = subprocess.run(cmd, stdout=subprocess.PIPE, stderr=subprocess.PIPE, universal_newlines=True)
    if proc.stdout.strip():
        sys.stderr.write(proc.stdout)
    if proc.stderr.strip():
        sys.stderr.write(proc.stderr)
    if proc.returncode != 0:
        fail("aapt failed (exit %d): %s" % (proc.returncode, " ".join(cmd)))
    r_files = sorted(glob.glob(os.path.join(gen, "**", "R.java"), recursive=True))
    if len(r_files) != 1:
        fail("expected one R.java from aapt, found %d" % len(r_files))
    with open(r_files[0], encoding="utf-8") as f:
        return f.read()


def parse_r_java(text):
    """Returns {aapt class name: [(field, hex value)]} for the int fields of R's inner classes."""
    classes = {}
    current = None
    depth = 0
    for line in text.splitlines():
        m = CLASS_RE.search(line)
        if m and depth == 1:
            current = m.group(1)
            classes.setdefault(current, [])
        depth += line.count("{") - line.count("}")
        if current is not None and depth == 2:
            f = FIELD_RE.search(line)
            if f:
                classes[current].append((f.group(1), f.group(2).lower()))
        if depth <= 1:
            current = None
    if not classes:
        fail("no resource classes in R.java")
    return classes


def emit(classes, names):
    out = []
    w = out.append
    w("// Generated by make_resource_designer.py from Resources/ with aapt; do not edit, run the script again.")
    w("#pragma warning disable 1591")
    w("")
    w("namespace %s" % NAMESPACE)
    w("{")
    w("\t[System.CodeDom.Compiler.GeneratedCodeAttribute(\"make_resource_designer.py\", \"1.0.0.0\")]")
    w("\tpublic partial class Resource")
    w("\t{")
    w("\t\tpublic Resource()")
    w("\t\t{")
    w("\t\t}")
    emitted = []
    for aapt_name in classes:
        if aapt_name in DROPPED_CLASSES:
            continue
        if aapt_name not in CLASS_NAMES:
            fail("no Xamarin name for aapt resource class '%s'" % aapt_name)
        emitted.append((CLASS_NAMES[aapt_name], aapt_name))
    for cs_name, aapt_name in sorted(emitted):
        back = names.get(aapt_name, {})
        fields = []
        for field, value in classes[aapt_name]:
            fields.append((back.get(field, field), value))
        seen = set()
        for field, _ in fields:
            if field in seen:
                fail("duplicate name %s.%s" % (cs_name, field))
            seen.add(field)
        w("\t\t")
        w("\t\tpublic partial class %s" % cs_name)
        w("\t\t{")
        for field, value in sorted(fields, key=lambda fv: fv[0]):
            w("\t\t\t")
            w("\t\t\t// aapt resource value: %s" % value)
            w("\t\t\tpublic const int %s = %s;" % (field, value))
        w("\t\t\t")
        w("\t\t\tprivate %s()" % cs_name)
        w("\t\t\t{")
        w("\t\t\t}")
        w("\t\t}")
    w("\t}")
    w("}")
    w("")
    w("namespace Android.Extra")
    w("{")
    w("\t/// <summary>")
    w("\t/// The Android.Extra files of 003 name Resource; inside namespace Android.Extra that name would")
    w("\t/// bind to the framework's Android.Resource, so this makes it the app's.")
    w("\t/// </summary>")
    w("\tpublic partial class Resource : global::%s.Resource" % NAMESPACE)
    w("\t{")
    w("\t}")
    w("}")
    w("#pragma warning restore 1591")
    return "\n".join(out) + "\n"


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--aapt", default=shutil.which("aapt"), help="aapt executable")
    parser.add_argument("--framework", help="framework-res.apk or android.jar")
    parser.add_argument("--output", default=OUTPUT, help="file to write (default: %(default)s)")
    args = parser.parse_args()

    if not args.aapt:
        fail("aapt not found (apt-get install aapt), or pass --aapt")
    if not os.path.isdir(RES_DIR):
        fail("no Resources folder at " + RES_DIR)
    if not os.path.isfile(MANIFEST):
        fail("no AndroidManifest.xml at " + MANIFEST)
    framework = find_framework(args.framework)

    work = tempfile.mkdtemp(prefix="resdesigner-")
    try:
        res = os.path.join(work, "res")
        os.makedirs(res)
        names = copy_resources(res)
        lower_references(res, names)
        classes = parse_r_java(run_aapt(args.aapt, framework, work))
    finally:
        shutil.rmtree(work, ignore_errors=True)

    text = emit(classes, names)
    with open(args.output, "w", encoding="utf-8", newline="") as f:
        f.write(text)
    count = sum(len(v) for k, v in classes.items() if k not in DROPPED_CLASSES)
    print("wrote %s (%d resources)" % (args.output, count))


if __name__ == "__main__":
    main()
