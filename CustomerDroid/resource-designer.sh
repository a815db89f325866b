#!/usr/bin/env bash
# Makes Resource.designer.cs as the Android build does: Debian's aapt compiles Resources/ (file
# names lowercased, as Android requires) against the framework's resources and assigns the ids;
# each id becomes a constant under the resource's name as written in Resources/.
# Usage: resource-designer.sh OUTPUT_DIR NAMESPACE
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
out=$1
namespace=$2
work="$out/aapt"
rm -rf "$work" && mkdir -p "$work/res"
declare -A original
for file in "$here"/Resources/*/*; do
    folder=$(basename "$(dirname "$file")")
    name=$(basename "$file")
    lower=$(echo "$name" | tr 'A-Z' 'a-z')
    mkdir -p "$work/res/$folder"
    cp "$file" "$work/res/$folder/$lower"
    original["$folder/${lower%%.*}"]=${name%%.*}
done
aapt package -f -m -J "$work" --output-text-symbols "$work" -M "$here/Properties/AndroidManifest.xml" \
    -S "$work/res" -I /usr/share/android-framework-res/framework-res.apk
{
    echo "// Made by resource-designer.sh from aapt's ids; do not edit."
    echo "namespace $namespace"
    echo "{"
    echo "    public partial class Resource"
    echo "    {"
    for type in $(awk '$1 == "int" { print $2 }' "$work/R.txt" | sort -u); do
        echo "        public partial class ${type^}"
        echo "        {"
        while read -r _ _ name value; do
            name=${original["$type/$name"]:-$name}
            echo "            public const int $name = $value;"
        done < <(awk -v t="$type" '$1 == "int" && $2 == t' "$work/R.txt")
        echo "        }"
    done
    echo "    }"
    echo "}"
} > "$out/Resource.designer.cs"
